/*
 * Decides which model objects of a design section take part in a given construction stage by
 * reading the section's per-object, per-stage dependent-data dictionaries and their Active flags.
 * Structural-element queries walk the section's StructuralElementList, keep visible elements of
 * one type, and look up that element's entry for the stage, treating any missing entry as
 * inactive. Load and surcharge queries instead enumerate the dependent-data dictionary itself and
 * apply IsVisible unless the static BaseModelObject.ignoreVisibility flag is set. Per-stage
 * queries reach the section through stage.Parent, so the stage must already belong to a section.
 * GetLoadActiveIntervals and the IsNeverActive overloads summarise a load's Active flags across
 * all stages, and GetActiveStructuralElementsByStage concatenates several per-stage structural
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {
        /// <summary>
        /// Turns a wall line load's per-stage Active flags into inclusive, 1-based (first, last)
        /// stage ranges, one for each maximal run of consecutive active stages in StageList order.
        /// For example, flags [active, active, inactive, active] give (1,2) and (4,4). A load with
        /// no dictionary entry yields an empty list. Unlike the per-stage queries, the stage lookup
        /// is not guarded with ContainsKey, so each stage in StageList is expected to have an entry
        /// for this load.
        /// </summary>
        public static List<Tuple<int, int>> GetLoadActiveIntervals(WallLineLoad wallLineLoad, DesignSection designSection)
        {
            var loadActiveIntervals = new List<Tuple<int, int>>();

            // -1 means no run is open; stage positions start at 1, so the marker cannot be
            // mistaken for a real position.
            var initialIndex = -1;

            if (designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                // Positions are 1-based, so the first stage in StageList is reported as 1, not 0.
                var stageIndex = 1;

                foreach (var stageObject in designSection.StageList)
                {
                    if (designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stageObject].Active)
                    {
                        // Only the first active stage of a run sets the start; later consecutive
                        // active stages leave it unchanged, which extends the same run.
                        if (initialIndex == -1)
                        {
                            initialIndex = stageIndex;
                        }
                    }
                    else
                    {
                        if (initialIndex != -1)
                        {
                            // The current stage is inactive, so the run ends at the previous
                            // position. For example, if a run opened at 2 and stage 4 is the first
                            // inactive one, the interval is (2,3).
                            var dataInterval = Tuple.Create(initialIndex, stageIndex - 1);
                            loadActiveIntervals.Add(dataInterval);
                        }

                        // Resetting here closes the run, so the next active stage starts a new
                        // interval instead of extending the old one.
                        initialIndex = -1;
                    }

                    // Advanced for every stage, active or not, so positions always match StageList
                    // order and inactive gaps are counted.
                    stageIndex++;
                }

                // Closes a run that lasts to the last stage. After the loop, stageIndex equals the
                // stage count plus one, so stageIndex - 1 is the last position. With three stages
                // all active, stageIndex ends at 4 and the result is (1,3).
                if (initialIndex != -1)
                {
                    var dataInterval = Tuple.Create(initialIndex, stageIndex - 1);
                    loadActiveIntervals.Add(dataInterval);
                }
            }

            return loadActiveIntervals;
        }

        /// <summary>
        /// Returns false as soon as any stage entry for this surface surcharge is Active. Returns
        /// true when every entry is inactive, when the inner dictionary is empty, or when the
        /// surcharge has no dictionary entry at all. Visibility is not considered.
        /// </summary>
        public static bool IsNeverActive(SurfaceSurcharge surfaceSurcharge, DesignSection designSection)
        {
            if (designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                foreach (var item in designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge])
                {
                    if (item.Value.Active)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same rule as the surface surcharge overload, using the wall surcharge
        /// dependent-data dictionary. A wall surcharge with no entries counts as never active.
        /// </summary>
        public static bool IsNeverActive(WallSurcharge wallSurcharge, DesignSection designSection)
        {
            if (designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                foreach (var item in designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge])
                {
                    if (item.Value.Active)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same rule as the other overloads, using the wall line load dictionary that
        /// GetLoadActiveIntervals also reads. An empty interval list from that method corresponds
        /// to true here.
        /// </summary>
        public static bool IsNeverActive(WallLineLoad wallLineLoad, DesignSection designSection)
        {
            if (designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                foreach (var item in designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad])
                {
                    if (item.Value.Active)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the tie backs that are active in the given stage, keeping the order of
        /// StructuralElementList. An element is kept only if it is a TieBack, IsElementVisible
        /// accepts it, and it has an Active entry for exactly this stage. A missing element entry
        /// or stage entry means the tie back is skipped, so no lookup fails on partially filled
        /// data.
        /// </summary>
        public static List<TieBack> GetActiveTieBacksByStage(Stage stage)
        {
            // The stage's Parent is the design section that owns both the element list and the
            // dependent-data dictionaries, so the stage must already be attached to it.
            var designSection = stage.Parent;

            var tieBackList = new List<TieBack>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is TieBack tieBackObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        // Both ContainsKey checks come before any indexer access, so an element or
                        // stage without stored data is skipped rather than raising an error.
                        if (designSection.StageTieBackDependentDataDictionary.ContainsKey(tieBackObject))
                        {
                            if (designSection.StageTieBackDependentDataDictionary[tieBackObject].ContainsKey(stage))
                            {
                                if (designSection.StageTieBackDependentDataDictionary[tieBackObject][stage].Active)
                                {
                                    tieBackList.Add((TieBack)item);
                                }
                            }
                        }
                    }
                }
            }

            return tieBackList;
        }

        /// <summary>
        /// Uses the same filter chain as the tie back query (type, IsElementVisible, element entry,
        /// stage entry, Active) against the geogrid dependent-data dictionary. The result keeps
        /// StructuralElementList order.
        /// </summary>
        public static List<Geogrid> GetActiveGeogridsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var geogridList = new List<Geogrid>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Geogrid geogridObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageGeogridDependentDataDictionary.ContainsKey(geogridObject))
                        {
                            if (designSection.StageGeogridDependentDataDictionary[geogridObject].ContainsKey(stage))
                            {
                                if (designSection.StageGeogridDependentDataDictionary[geogridObject][stage].Active)
                                {
                                    geogridList.Add(geogridObject);
                                }
                            }
                        }
                    }
                }
            }

            return geogridList;
        }

        /// <summary>
        /// Uses the same filter chain against the geopile dictionary. A geopile missing from the
        /// dictionary, or without an entry for this stage, is left out.
        /// </summary>
        public static List<Geopile> GetActiveGeopilesByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var geopileList = new List<Geopile>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Geopile geopileObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageGeopileDependentDataDictionary.ContainsKey(geopileObject))
                        {
                            if (designSection.StageGeopileDependentDataDictionary[geopileObject].ContainsKey(stage))
                            {
                                if (designSection.StageGeopileDependentDataDictionary[geopileObject][stage].Active)
                                {
                                    geopileList.Add(geopileObject);
                                }
                            }
                        }
                    }
                }
            }

            return geopileList;
        }

        /// <summary>
        /// Unlike the other structural queries, this applies IsWalerActive as an extra condition
        /// before the stage lookup. A waler is returned only if that check, visibility, and the
        /// stage's Active flag all pass.
        /// </summary>
        public static List<Waler> GetActiveWalersByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var walerList = new List<Waler>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Waler walerObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        // Runs before the dictionary checks, so a waler rejected here is dropped
                        // even if its stage entry is Active.
                        if (IsWalerActive(walerObject))
                        {
                            if (designSection.StageWalerDependentDataDictionary.ContainsKey(walerObject))
                            {
                                if (designSection.StageWalerDependentDataDictionary[walerObject].ContainsKey(stage))
                                {
                                    if (designSection.StageWalerDependentDataDictionary[walerObject][stage].Active)
                                    {
                                        walerList.Add(walerObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return walerList;
        }

        /// <summary>
        /// Uses the same filter chain against the strut dictionary.
        /// GetActiveStructuralElementsByStage uses this result unchanged.
        /// </summary>
        public static List<Strut> GetActiveStrutsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var strutList = new List<Strut>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Strut strutObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageStrutDependentDataDictionary.ContainsKey(strutObject))
                        {
                            if (designSection.StageStrutDependentDataDictionary[strutObject].ContainsKey(stage))
                            {
                                if (designSection.StageStrutDependentDataDictionary[strutObject][stage].Active)
                                {
                                    strutList.Add(strutObject);
                                }
                            }
                        }
                    }
                }
            }

            return strutList;
        }

        /// <summary>
        /// Uses the same filter chain against the wall element dictionary. CombinedWallElement
        /// instances are gathered by their own query, which reads its own dictionary.
        /// </summary>
        public static List<WallElement> GetActiveWallElementsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var wallElementList = new List<WallElement>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is WallElement wallElementObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElementObject))
                        {
                            if (designSection.StageWallElementDependentDataDictionary[wallElementObject].ContainsKey(stage))
                            {
                                if (designSection.StageWallElementDependentDataDictionary[wallElementObject][stage].Active)
                                {
                                    wallElementList.Add(wallElementObject);
                                }
                            }
                        }
                    }
                }
            }

            return wallElementList;
        }

        /// <summary>
        /// Uses the same filter chain as the other structural queries, but with the combined wall
        /// element dependent-data dictionary.
        /// </summary>
        public static List<CombinedWallElement> GetActiveCombinedWallElementsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var combinedWallElementList = new List<CombinedWallElement>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is CombinedWallElement combinedWallElementObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElementObject))
                        {
                            if (designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElementObject].ContainsKey(stage))
                            {
                                if (designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElementObject][stage].Active)
                                {
                                    combinedWallElementList.Add(combinedWallElementObject);
                                }
                            }
                        }
                    }
                }
            }

            return combinedWallElementList;
        }

        /// <summary>
        /// Uses the same filter chain against the raker dictionary. The result keeps
        /// StructuralElementList order.
        /// </summary>
        public static List<Raker> GetActiveRakersByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var rakerList = new List<Raker>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Raker rakerObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageRakerDependentDataDictionary.ContainsKey(rakerObject))
                        {
                            if (designSection.StageRakerDependentDataDictionary[rakerObject].ContainsKey(stage))
                            {
                                if (designSection.StageRakerDependentDataDictionary[rakerObject][stage].Active)
                                {
                                    rakerList.Add(rakerObject);
                                }
                            }
                        }
                    }
                }
            }

            return rakerList;
        }

        /// <summary>
        /// Uses the same filter chain against the slab dictionary. Elements with no stage entry
        /// count as inactive.
        /// </summary>
        public static List<Slab> GetActiveSlabsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var slabList = new List<Slab>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Slab slabObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageSlabDependentDataDictionary.ContainsKey(slabObject))
                        {
                            if (designSection.StageSlabDependentDataDictionary[slabObject].ContainsKey(stage))
                            {
                                if (designSection.StageSlabDependentDataDictionary[slabObject][stage].Active)
                                {
                                    slabList.Add(slabObject);
                                }
                            }
                        }
                    }
                }
            }

            return slabList;
        }

        /// <summary>
        /// Uses the same filter chain against the fixed support dictionary. Its result comes first
        /// in GetActiveStructuralElementsByStage.
        /// </summary>
        public static List<FixedSupport> GetActiveFixedSupportsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var fixedSupportList = new List<FixedSupport>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is FixedSupport fixedSupportObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupportObject))
                        {
                            if (designSection.StageFixedSupportDependentDataDictionary[fixedSupportObject].ContainsKey(stage))
                            {
                                if (designSection.StageFixedSupportDependentDataDictionary[fixedSupportObject][stage].Active)
                                {
                                    fixedSupportList.Add(fixedSupportObject);
                                }
                            }
                        }
                    }
                }
            }

            return fixedSupportList;
        }

        /// <summary>
        /// Uses the same filter chain against the spring dictionary.
        /// </summary>
        public static List<Spring> GetActiveSpringsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var springList = new List<Spring>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is Spring springObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageSpringDependentDataDictionary.ContainsKey(springObject))
                        {
                            if (designSection.StageSpringDependentDataDictionary[springObject].ContainsKey(stage))
                            {
                                if (designSection.StageSpringDependentDataDictionary[springObject][stage].Active)
                                {
                                    springList.Add(springObject);
                                }
                            }
                        }
                    }
                }
            }

            return springList;
        }

        /// <summary>
        /// Uses the same filter chain against the slip restraint dictionary. The variable name
        /// aside, the list holds SlipRestraint objects.
        /// </summary>
        public static List<SlipRestraint> GetActiveSlipRestraintsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var surchargeList = new List<SlipRestraint>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is SlipRestraint slipRestraintObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraintObject))
                        {
                            if (designSection.StageSlipRestraintDependentDataDictionary[slipRestraintObject].ContainsKey(stage))
                            {
                                if (designSection.StageSlipRestraintDependentDataDictionary[slipRestraintObject][stage].Active)
                                {
                                    surchargeList.Add(slipRestraintObject);
                                }
                            }
                        }
                    }
                }
            }

            return surchargeList;
        }

        /// <summary>
        /// Uses the same filter chain against the annular ring dictionary. The list holds
        /// AnnularRing objects.
        /// </summary>
        public static List<AnnularRing> GetActiveAnnularRingsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var surchargeList = new List<AnnularRing>();

            foreach (var item in designSection.StructuralElementList)
            {
                if (item is AnnularRing annularRingObject)
                {
                    if (designSection.IsElementVisible(item))
                    {
                        if (designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularRingObject))
                        {
                            if (designSection.StageAnnularRingDependentDataDictionary[annularRingObject].ContainsKey(stage))
                            {
                                if (designSection.StageAnnularRingDependentDataDictionary[annularRingObject][stage].Active)
                                {
                                    surchargeList.Add(annularRingObject);
                                }
                            }
                        }
                    }
                }
            }

            return surchargeList;
        }

        /// <summary>
        /// Unlike the structural queries, this enumerates the prescribed condition dictionary
        /// directly, so only conditions that have stored data can be returned. The result follows
        /// the dictionary's enumeration order. Every stage entry of each visible condition is
        /// scanned and compared with the requested stage, and the condition is added for each entry
        /// that matches and is Active.
        /// </summary>
        public static List<PrescribedCondition> GetActivePrescribedConditionsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeConditions = new List<PrescribedCondition>();
            foreach (var kvp in designSection.StagePrescribedConditionDependentDataDictionary)
            {
                var prescribedCondition = kvp.Key;
                // When ignoreVisibility is set, the OR short-circuits and IsVisible is never read.
                // Otherwise IsVisible and its inner value are read with null-forgiving access, so
                // visibility data is expected to be present.
                if (BaseModelObject.ignoreVisibility || prescribedCondition.IsVisible!.Value.Value)
                {
                    var stagePrescribedConditionByStageDictionary = kvp.Value;
                    foreach (var k in stagePrescribedConditionByStageDictionary)
                    {
                        var stageObject = k.Key;
                        var stageDependentData = k.Value;

                        // Both a matching stage and an Active flag are required. Entries for other
                        // stages are skipped even if they are active.
                        if (stageObject == stage && stageDependentData.Active)
                        {
                            activeConditions.Add(prescribedCondition);
                        }
                    }
                }
            }

            return activeConditions;
        }

        public static List<SurfaceSurcharge> GetActiveSurfaceSurchargesByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeSurfaceSurcharges = new List<SurfaceSurcharge>();
            // Walks the surcharge dictionary keys. The object returned for each key is looked up
            // again in SurfaceSurchargeList instead of taking the key itself.
            foreach (var surfaceSurchargeConditionByStageValuePair in designSection.StageSurfaceSurchargeDependentDataDictionary)
            {
                // Matches by Id, so the result holds the section list's instance with the same Id
                // as the dictionary key. FirstOrDefault returns null when no Id matches, so the
                // list is expected to contain an item for each key.
                var surfaceSurchargeFromDesignSection = designSection.SurfaceSurchargeList.FirstOrDefault(x => x.Id == surfaceSurchargeConditionByStageValuePair.Key.Id)!;
                if (BaseModelObject.ignoreVisibility || surfaceSurchargeFromDesignSection.IsVisible!.Value.Value)
                {
                    var stagesForSurfaceSurchargeCondition = surfaceSurchargeConditionByStageValuePair.Value;
                    foreach (var stageForSurfaceSurchargeCondition in stagesForSurfaceSurchargeCondition)
                    {
                        var surchargeStage = stageForSurfaceSurchargeCondition.Key;
                        var surfaceSurchargeDependentData = stageForSurfaceSurchargeCondition.Value;

                        // The list instance is added only when this stage's entry is Active.
                        // Visibility is judged on the list instance, not on the dictionary key.
                        if (surchargeStage == stage && surfaceSurchargeDependentData.Active)
                        {
                            activeSurfaceSurcharges.Add(surfaceSurchargeFromDesignSection);
                        }
                    }
                }
            }

            return activeSurfaceSurcharges;
        }

        /// <summary>
        /// Follows the same enumeration as the prescribed condition query, over the Footing3D
        /// dictionary. The key object itself is returned, and visibility is skipped when
        /// ignoreVisibility is set.
        /// </summary>
        public static List<Footing3D> GetActiveFooting3DByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeFooting3Ds = new List<Footing3D>();
            foreach (var kvp in designSection.StageFooting3DDependentDataDictionary)
            {
                var footing3D = kvp.Key;
                if (BaseModelObject.ignoreVisibility || footing3D.IsVisible!.Value.Value)
                {
                    var stageFooting3DDependentData = kvp.Value;
                    foreach (var k in stageFooting3DDependentData)
                    {
                        var stageObject = k.Key;
                        var footing3DStageDependentData = k.Value;

                        if (stageObject == stage && footing3DStageDependentData.Active)
                        {
                            activeFooting3Ds.Add(footing3D);
                        }
                    }
                }
            }

            return activeFooting3Ds;
        }

        /// <summary>
        /// Follows the same enumeration over the Building3D dictionary. A building is added once
        /// for each matching, Active stage entry.
        /// </summary>
        public static List<Building3D> GetActiveBuilding3DByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeBuilding3Ds = new List<Building3D>();
            foreach (var kvp in designSection.StageBuilding3DDependentDataDictionary)
            {
                var building3D = kvp.Key;
                if (BaseModelObject.ignoreVisibility || building3D.IsVisible!.Value.Value)
                {
                    var stageBuilding3DDependentData = kvp.Value;
                    foreach (var k in stageBuilding3DDependentData)
                    {
                        var stageObject = k.Key;
                        var building3DStageDependentData = k.Value;

                        if (stageObject == stage && building3DStageDependentData.Active)
                        {
                            activeBuilding3Ds.Add(building3D);
                        }
                    }
                }
            }

            return activeBuilding3Ds;
        }

        /// <summary>
        /// Follows the same enumeration over the surface line load dictionary. Stage entries other
        /// than the requested stage are ignored.
        /// </summary>
        public static List<SurfaceLineLoad> GetActiveSurfaceLineLoadsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeSurfaceLineLoads = new List<SurfaceLineLoad>();
            foreach (var kvp in designSection.StageSurfaceLineLoadDependentDataDictionary)
            {
                var surfaceLineLoad = kvp.Key;
                if (BaseModelObject.ignoreVisibility || surfaceLineLoad.IsVisible!.Value.Value)
                {
                    var stageSurfaceLineLoadDependentData = kvp.Value;
                    foreach (var k in stageSurfaceLineLoadDependentData)
                    {
                        var stageObject = k.Key;
                        var surfaceLineLoadStageDependentData = k.Value;

                        if (stageObject == stage && surfaceLineLoadStageDependentData.Active)
                        {
                            activeSurfaceLineLoads.Add(surfaceLineLoad);
                        }
                    }
                }
            }

            return activeSurfaceLineLoads;
        }

        /// <summary>
        /// Follows the same enumeration over the wall surcharge dictionary, which IsNeverActive
        /// also reads. This query applies visibility, but IsNeverActive does not.
        /// </summary>
        public static List<WallSurcharge> GetActiveWallSurchargesByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeWallSurcharges = new List<WallSurcharge>();
            foreach (var kvp in designSection.StageWallSurchargeDependentDataDictionary)
            {
                var wallSurcharge = kvp.Key;
                if (BaseModelObject.ignoreVisibility || wallSurcharge.IsVisible!.Value.Value)
                {
                    var stageWallSurchargeDependentData = kvp.Value;
                    foreach (var k in stageWallSurchargeDependentData)
                    {
                        var stageObject = k.Key;
                        var wallSurchargeStageDependentData = k.Value;

                        if (stageObject == stage && wallSurchargeStageDependentData.Active)
                        {
                            activeWallSurcharges.Add(wallSurcharge);
                        }
                    }
                }
            }

            return activeWallSurcharges;
        }

        /// <summary>
        /// Follows the same enumeration over the wall line load dictionary, which
        /// GetLoadActiveIntervals and IsNeverActive also read. Unlike those two, this query
        /// respects visibility.
        /// </summary>
        public static List<WallLineLoad> GetActiveWallLineLoadsByStage(Stage stage)
        {
            var designSection = stage.Parent;

            var activeWallLineLoads = new List<WallLineLoad>();
            foreach (var kvp in designSection.StageWallLineLoadDependentDataDictionary)
            {
                var wallLineLoad = kvp.Key;
                if (BaseModelObject.ignoreVisibility || wallLineLoad.IsVisible!.Value.Value)
                {
                    var stageWallLineLoadDependentData = kvp.Value;
                    foreach (var k in stageWallLineLoadDependentData)
                    {
                        var stageObject = k.Key;
                        var wallLineLoadStageDependentData = k.Value;

                        if (stageObject == stage && wallLineLoadStageDependentData.Active)
                        {
                            activeWallLineLoads.Add(wallLineLoad);
                        }
                    }
                }
            }

            return activeWallLineLoads;
        }

        /// <summary>
        /// Concatenates several per-stage structural queries in a fixed order: fixed supports,
        /// rakers, slabs, springs, struts, tie backs, wall elements, combined wall elements, then
        /// slip restraints. Within each group, StructuralElementList order is kept. Geogrids,
        /// geopiles, walers and annular rings are not collected here. Tie backs are the only group
        /// filtered further.
        /// </summary>
        public static List<BaseStructuralElement> GetActiveStructuralElementsByStage(Stage stage)
        {
            var result = new List<BaseStructuralElement>();

            result.AddRange(GetActiveFixedSupportsByStage(stage));
            result.AddRange(GetActiveRakersByStage(stage));
            result.AddRange(GetActiveSlabsByStage(stage));
            result.AddRange(GetActiveSpringsByStage(stage));
            result.AddRange(GetActiveStrutsByStage(stage));
            // Held in a local list so that tie backs without a Wall can be removed before they are
            // added to the result.
            var tieBacks = GetActiveTieBacksByStage(stage);
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // item into position i. For example, [a(null Wall), b(null Wall), c] removes a at i=0,
            // then b at i=0, then keeps c and moves i to 1.
            for (var i = 0; i < tieBacks.Count;)
            {
                if(tieBacks[i].Wall == null)
                {
                    tieBacks.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            // Only tie backs with a non-null Wall reach the result. They sit after the struts and
            // before the wall elements.
            result.AddRange(tieBacks);
            result.AddRange(GetActiveWallElementsByStage(stage));
            result.AddRange(GetActiveCombinedWallElementsByStage(stage));
            result.AddRange(GetActiveSlipRestraintsByStage(stage));

            return result;
        }
    }
}
