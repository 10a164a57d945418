/*
 * Keeps the per-stage data of a design section in step as stages and elements are added, switched
 * on or off, and removed. DesignSection holds, for each kind of item, a dictionary from the item
 * to a dictionary from Stage to a data object, and for elements and loads that object's Active
 * flag places the item in the stage. The ActivateFromStage and DeactivateFromStage overloads set
 * the flag from one stage to the end of StageList and then send a MODIFY event. Adding a stage
 * creates fresh entries and copies chosen values from a neighbouring stage. Deleting a stage
 * removes its entries, and most by-stage queries are delegated to ModelAnalyzer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Holds no per-instance state. Every method reaches the DesignSection through stage.Parent or
    /// through a designSection argument and changes the dictionaries held there, so callers share
    /// their state through the model object rather than through this service.
    /// </summary>
    public class ActivationService
        : IActivationService
    {
        /// <summary>
        /// Written to only at Debug level, once just before each MODIFY event is sent, so the log
        /// records the order in which activation changes were broadcast.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ActivationService));

        /// <summary>
        /// Builds the per-stage entries for every kind of stage-dependent data when a stage is
        /// added. Every per-type step first creates an entry for the new stage and then copies
        /// values from the reference stage. The new stage must already be in StageList, because
        /// FindReferenceStageForNewStage and the slope and analysis-property steps locate it by
        /// index.
        /// </summary>
        public void CreateNewStageActivation(DesignSection designSection, Stage stage)
        {
            // Computed once so that every data type inherits from the same neighbouring stage.
            var referenceStage = FindReferenceStageForNewStage(stage);
            //WALL
            CreateNewStageActivationForWall(stage, referenceStage);
            //STRUCTURALELEMENT
            CreateNewStageActivationForStructuralElements(stage, referenceStage);
            //PRESCRIBEDCONDITION
            CreateNewStageActivationForPrescribedCondition(stage, referenceStage);
            //SURFACESURCHARGE
            CreateNewStageActivationForSurfaceSurcharge(stage, referenceStage);
            //SURFACELINELOAD
            CreateNewStageActivationForSurfaceLineLoad(stage, referenceStage);
            //WALLSURCHARGE
            CreateNewStageActivationForWallSurcharge(stage, referenceStage);
            //WALLLINELOAD
            CreateNewStageActivationForWallLineLoad(stage, referenceStage);
            //FOOTING3D
            CreateNewStageActivationForFooting3D(stage, referenceStage);
            //ANALYSISPROPERTY
            CreateNewStageActivationAnalysisProperty(stage, referenceStage);
            //ANALYSISSOILLAYER
            //Lo faccio senza reference per evitare che finisco in un ciclo. Per questo comnado lascio un metodo separato
            CreateNewStageActivationForSlopeAngle(stage);
        }

        /// <summary>
        /// Removes the stage's entry from every per-element dictionary when a stage is deleted.
        /// Elements are left in place, and only their data for that stage goes.
        /// </summary>
        public void DeleteStageActivation(DesignSection designSection, Stage stage)
        {
            // The wall and structural-element removals run inside this loop, once for each wall
            // returned for the stage.
            foreach (Wall wall in ServiceLocator.MainModelService.GetAllWallsByStage(stage))
            {
                //WALL
                if (designSection.StageWallDependentDataDictionary.ContainsKey(wall))
                {
                    // Dictionary.Remove returns false, rather than throwing, when the stage has no
                    // entry, so a missing stage is harmless here.
                    designSection.StageWallDependentDataDictionary[wall].Remove(stage);
                }
                //STRUCTURALELEMENT
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    // The type tests run as one else-if chain. An element that matches more than
                    // one listed type through inheritance is cleared only from the dictionary of
                    // the first matching branch.
                    if (structuralElement is WallElement)
                    {
                        // The ContainsKey guard skips elements that never received per-stage data,
                        // because reading a missing key through the indexer would throw
                        // KeyNotFoundException.
                        if (designSection.StageWallElementDependentDataDictionary.ContainsKey(structuralElement as WallElement))
                        {
                            designSection.StageWallElementDependentDataDictionary[(structuralElement as WallElement)].Remove(stage);
                        }
                    }
                    else if (structuralElement is TieBack)
                    {
                        // Only the inner stage key is removed, so the tieback keeps its data,
                        // including any NewPinit values, for every other stage.
                        if (designSection.StageTieBackDependentDataDictionary.ContainsKey(structuralElement as TieBack))
                        {
                            designSection.StageTieBackDependentDataDictionary[(structuralElement as TieBack)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Geogrid)
                    {
                        // Geogrids follow the same rule. An element without a stage map is
                        // skipped, and one with a map loses only the deleted stage.
                        if (designSection.StageGeogridDependentDataDictionary.ContainsKey(structuralElement as Geogrid))
                        {
                            designSection.StageGeogridDependentDataDictionary[(structuralElement as Geogrid)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Geopile)
                    {
                        // Geopiles, like every branch here, are looked up by the element object
                        // itself, so the key must be the same object that was used when the stage
                        // data was created.
                        if (designSection.StageGeopileDependentDataDictionary.ContainsKey(structuralElement as Geopile))
                        {
                            designSection.StageGeopileDependentDataDictionary[(structuralElement as Geopile)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Strut)
                    {
                        // Removing the strut's stage entry does not touch the waler entries
                        // created for the walers it bears on; those are cleared only in the Waler
                        // branch below when the waler itself is in StructuralElementList.
                        if (designSection.StageStrutDependentDataDictionary.ContainsKey(structuralElement as Strut))
                        {
                            designSection.StageStrutDependentDataDictionary[(structuralElement as Strut)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Raker)
                    {
                        // Rakers lose only the deleted stage. The active state of the raker in the
                        // remaining stages is unchanged, so no reactivation is needed after a
                        // stage is deleted.
                        if (designSection.StageRakerDependentDataDictionary.ContainsKey(structuralElement as Raker))
                        {
                            designSection.StageRakerDependentDataDictionary[(structuralElement as Raker)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Slab)
                    {
                        // Slab stage data also holds live load, strain and X/Q values. Removing
                        // the stage key drops all of them for that stage together with the Active
                        // flag.
                        if (designSection.StageSlabDependentDataDictionary.ContainsKey(structuralElement as Slab))
                        {
                            designSection.StageSlabDependentDataDictionary[(structuralElement as Slab)].Remove(stage);
                        }
                    }
                    else if (structuralElement is FixedSupport)
                    {
                        // Fixed supports are handled like the other supports, with a guarded
                        // Remove on the inner stage map.
                        if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(structuralElement as FixedSupport))
                        {
                            designSection.StageFixedSupportDependentDataDictionary[(structuralElement as FixedSupport)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Spring)
                    {
                        // Springs are cleared here. Their waler, if any, is cleared only by the
                        // Waler branch, and only when it is listed as an element.
                        if (designSection.StageSpringDependentDataDictionary.ContainsKey(structuralElement as Spring))
                        {
                            designSection.StageSpringDependentDataDictionary[(structuralElement as Spring)].Remove(stage);
                        }
                    }
                    else if (structuralElement is SlipRestraint)
                    {
                        // Slip restraints have their own dictionary, separate from the
                        // wall-element one, and are cleared in the same guarded way.
                        if (designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(structuralElement as SlipRestraint))
                        {
                            designSection.StageSlipRestraintDependentDataDictionary[(structuralElement as SlipRestraint)].Remove(stage);
                        }
                    }
                    else if (structuralElement is CombinedWallElement)
                    {
                        // A combined wall element is tested after the ten preceding types. It
                        // reaches this branch only when none of the earlier 'is' tests matched.
                        if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(structuralElement as CombinedWallElement))
                        {
                            designSection.StageCombinedWallElementDependentDataDictionary[(structuralElement as CombinedWallElement)].Remove(stage);
                        }
                    }
                    else if (structuralElement is AnnularRing)
                    {
                        // Annular rings lose only the deleted stage's entry, and the map itself
                        // stays in place even if it becomes empty.
                        if (designSection.StageAnnularRingDependentDataDictionary.ContainsKey(structuralElement as AnnularRing))
                        {
                            designSection.StageAnnularRingDependentDataDictionary[(structuralElement as AnnularRing)].Remove(stage);
                        }
                    }
                    else if (structuralElement is Waler)
                    {
                        // Only walers that are themselves items of StructuralElementList reach
                        // this branch.
                        if (designSection.StageWalerDependentDataDictionary.ContainsKey(structuralElement as Waler))
                        {
                            designSection.StageWalerDependentDataDictionary[(structuralElement as Waler)].Remove(stage);
                        }
                    }
                }
            }
            //PRESCRIBEDCONDITION
            foreach (var prescribedCondition in designSection.PrescribeConditionList)
            {
                // The load and condition loops below sit outside the wall loop, so each runs once
                // per call. The lists drive the work, so only conditions still in
                // PrescribeConditionList are visited.
                if (designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
                {
                    designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].Remove(stage);
                }
            }
            //SURFACESURCHARGE
            foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                // Surface surcharges keep their multipliers for the remaining stages; only the
                // deleted stage's entry goes.
                if (designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
                {
                    designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].Remove(stage);
                }
            }
            //SURFACELINELOAD
            foreach (var surfaceLineLoad in designSection.SurfaceLineLoadList)
            {
                // Surface line loads are cleared the same way, guarded by ContainsKey on the outer
                // dictionary.
                if (designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
                {
                    designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].Remove(stage);
                }
            }
            //WALLSURCHARGE
            foreach (var wallSurcharge in designSection.WallSurchargeList)
            {
                // Wall surcharges are visited from WallSurchargeList. Removing the stage drops its
                // Active flag and multiplier together.
                if (designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
                {
                    designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].Remove(stage);
                }
            }
            //WALLLINELOAD
            foreach (var wallLineLoad in designSection.WallLineLoadList)
            {
                // Wall line loads are the last list-driven group. Materials below are driven by
                // the dictionary's own keys instead.
                if (designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
                {
                    designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].Remove(stage);
                }
            }
            //MATERIAL
            foreach (var material in designSection.StageMaterialDependentDataDictionary.Keys)
            {
                // Only the inner dictionary changes while the outer Keys collection is being
                // enumerated. The outer dictionary is not modified, so the enumeration does not
                // fail.
                designSection.StageMaterialDependentDataDictionary[material].Remove(stage);
            }
            // Analysis properties are keyed directly by Stage in one dictionary, so a single
            // Remove undoes the Add made in CreateNewStageActivationAnalysisProperty.
            designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Remove(stage);
            //ANALYSISSOILLAYER
            foreach (AnalysisSoilLayer soilLayer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
            {
                if (designSection.StageSlopeAngleStageDependentData.ContainsKey(soilLayer))
                {
                    // The stage is removed from both the left-wall and the right-wall layer sets,
                    // because slope data is kept per layer for both walls.
                    if (designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(stage))
                    {
                        designSection.StageSlopeAngleStageDependentData[soilLayer].Remove(stage);
                    }
                }
            }
            // If the same layer object appears in both the left and right sets, the second pass
            // finds the stage already gone and does nothing.
            foreach (AnalysisSoilLayer soilLayer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
            {
                if (designSection.StageSlopeAngleStageDependentData.ContainsKey(soilLayer))
                {
                    // The stage-level check here mirrors the left-wall loop, so a layer without
                    // this stage is simply passed over.
                    if (designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(stage))
                    {
                        designSection.StageSlopeAngleStageDependentData[soilLayer].Remove(stage);
                    }
                }
            }
        }

        // WALL
        public void CreateNewWallActivation(Stage stage, Wall wall)
        {
            // The section comes from stage.Parent, so the stage must already be attached to its
            // design section. StageList is then walked in its stored order.
            DesignSection designSection = stage.Parent;
            // isActive latches. Once the loop reaches the given stage it stays true for every
            // later stage. Example: StageList [S1, S2, S3] and stage S2 give S1 inactive and S2
            // and S3 active.
            bool isActive = false;
            foreach (Stage localStage in designSection.StageList)
            {
                // The match is by reference, whereas ActivateFromStage matches stages by Id.
                if (localStage == stage)
                {
                    isActive = true;
                }
                // The outer map is created lazily on the first iteration, and later iterations
                // find it and skip the Add. With an empty StageList the wall gets no map at all.
                if (!designSection.StageWallDependentDataDictionary.ContainsKey(wall))
                {
                    designSection.StageWallDependentDataDictionary.Add(wall, new Dictionary<Stage, WallStageDependentData>());
                }
                // A new data object is made for each stage, so no two stages share a
                // WallStageDependentData instance.
                WallStageDependentData wallStageDependentData = new WallStageDependentData();
                wallStageDependentData.Active = isActive;

                // Add throws ArgumentException if the wall already has an entry for localStage, so
                // this suits only a wall with no stage data yet. If stage is not in StageList, the
                // wall ends up inactive in every stage.
                designSection.StageWallDependentDataDictionary[wall].Add(localStage, wallStageDependentData);
            }
        }

        /// <summary>
        /// Removes the wall's entire stage map in one step. Unlike the activate and deactivate
        /// methods, it sends no event.
        /// </summary>
        public void DeleteWallActivation(Stage stage, Wall wall)
        {
           // Dictionary.Remove returns false for a wall that has no map, so calling this twice has
           // no further effect.
           stage.Parent.StageWallDependentDataDictionary.Remove(wall);
        }

        //WALLELEMENT
        public void ActivateFromStage(WallElement wallElement, Stage stage)
        {
            // Every lookup below uses the section of the target stage, so the wall element is
            // assumed to belong to that same section.
            DesignSection designSection = stage.Parent;
            // The element's map is created on demand, so activation also works for an element that
            // never had per-stage data.
            if (!designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
            {
                designSection.StageWallElementDependentDataDictionary.Add(wallElement, new Dictionary<Stage, WallElementStageDependentData>());
            }
            // stageFounded marks whether the scan has reached the target stage. The order of
            // StageList therefore defines which stages count as 'from this stage onward'.
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                // Matching is by Id, so a different Stage object with the same Id still starts the
                // range. The entries themselves are keyed by the localStage object taken from
                // StageList.
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    // Missing stage entries are filled with default data before the flag is set.
                    // After the call, the element has an entry for every stage from the target to
                    // the end of the list.
                    if (!designSection.StageWallElementDependentDataDictionary[wallElement].ContainsKey(localStage))
                    {
                        designSection.StageWallElementDependentDataDictionary[wallElement].Add(localStage, new WallElementStageDependentData());
                    }
                    // Stages before the target keep whatever Active value they had. Example: [S1,
                    // S2, S3] activated from S2 leaves S1 as it was and sets S2 and S3 to true.
                    designSection.StageWallElementDependentDataDictionary[wallElement][localStage].Active = true;
                }
            }
            // The log line and event follow the loop, so listeners see the dictionary already
            // updated.
            logger.Debug("EVENT SND - wallElement Event - MODIFY");
            // The event is sent even when no stage matched the Id and nothing changed.
            // WeakReferenceMessenger holds its recipients by weak reference, so only live
            // subscribers receive the message.
            WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.MODIFY, wallElement));
        }

        /// <summary>
        /// Returns only visible wall elements that have an entry for the stage with Active set. An
        /// element with no entry for the stage is simply left out.
        /// </summary>
        public List<WallElement> GetActiveWallElementsByStage(Stage stage)
        {
            // The section comes from the queried stage, so only that section's wall elements are
            // considered.
            DesignSection designSection = stage.Parent;
            List<WallElement> activeElements = new List<WallElement>();
            // Only elements that have a stage map are scanned, so a wall element never given
            // per-stage data is never returned.
            foreach (var kvp in designSection.StageWallElementDependentDataDictionary)
            {
                var element = kvp.Key;
                // Visibility is checked before the stage scan, so a hidden element is skipped
                // without reading its stages.
                if (designSection.IsElementVisible(element))
                {
                    // The inner loop walks every stage entry and compares each key with ==, so an
                    // element lacking this stage is simply not matched and no KeyNotFoundException
                    // can arise.
                    foreach (var stageSnapshot in kvp.Value)
                    {
                        var snapshotStage = stageSnapshot.Key;
                        var snapshot = stageSnapshot.Value;

                        if (snapshotStage == stage && snapshot.Active)
                        {
                            activeElements.Add(element);
                        }
                    }
                }
            }
            // The result follows the dictionary's enumeration order, not the order of StageList or
            // StructuralElementList, and an empty list means no visible element is active in the
            // stage.
            return activeElements;
        }

        /// <summary>
        /// Wall elements are filtered by visibility, but combined wall elements are added without
        /// that check.
        /// </summary>
        public List<BaseWallElement> GetActiveBaseWallElementsByStage(Stage stage)
        {
            // Builds one list of the common base type so callers can handle plain and combined
            // wall elements together.
            DesignSection designSection = stage.Parent;
            List<BaseWallElement> activeElements = new List<BaseWallElement>();
            // First pass: visible wall elements whose entry for this stage has Active set, by the
            // same rule as GetActiveWallElementsByStage.
            foreach (var kvp in designSection.StageWallElementDependentDataDictionary)
            {
                var element = kvp.Key;
                if (designSection.IsElementVisible(element))
                {
                    foreach (var stageSnapshot in kvp.Value)
                    {
                        var snapshotStage = stageSnapshot.Key;
                        var snapshot = stageSnapshot.Value;

                        if (snapshotStage == stage && snapshot.Active)
                        {
                            activeElements.Add(element);
                        }
                    }
                }
            }
            // Second pass: combined wall elements are appended after all wall elements, so in the
            // returned list the plain wall elements always come first.
            foreach (var kvp in designSection.StageCombinedWallElementDependentDataDictionary)
            {
                var element = kvp.Key;
                foreach (var stageSnapshot in kvp.Value)
                {
                    var snapshotStage = stageSnapshot.Key;
                    var snapshot = stageSnapshot.Value;

                    // A combined wall element is included only when its entry for exactly this
                    // stage exists and is active. Other stages' flags play no part.
                    if (snapshotStage == stage && snapshot.Active)
                    {
                        activeElements.Add(element);
                    }
                }
            }
            // The list is newly built on each call, so changing it does not affect the section's
            // dictionaries.
            return activeElements;
        }

        /// <summary>
        /// The mirror of ActivateFromStage: it deactivates the element from the given stage through
        /// the last stage and sends a MODIFY event.
        /// </summary>
        public void DeactivateFromStage(WallElement wallElement, Stage stage)
        {
            // The section comes from stage.Parent, and the element's map is created on demand
            // exactly as in the activation overload.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
            {
                designSection.StageWallElementDependentDataDictionary.Add(wallElement, new Dictionary<Stage, WallElementStageDependentData>());
            }
            // Example: StageList [S1, S2, S3, S4] with the element active everywhere, deactivated
            // from S3. S1 and S2 stay true, while S3 and S4 become false.
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    // An entry is created even when deactivating, so a stage the element never had
                    // becomes an explicit inactive entry with default values.
                    if (!designSection.StageWallElementDependentDataDictionary[wallElement].ContainsKey(localStage))
                    {
                        designSection.StageWallElementDependentDataDictionary[wallElement].Add(localStage, new WallElementStageDependentData());
                    }
                    // Activating again from a later stage re-enables only the tail from that stage
                    // on. The stages in between keep the false set here.
                    designSection.StageWallElementDependentDataDictionary[wallElement][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - WallElement Event - MODIFY");
            // Listeners receive MODIFY for deactivation as well, so a single handler covers both
            // directions.
            WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.MODIFY, wallElement));
        }

        /// <summary>
        /// The wall element is inactive before the given stage and active from it onward. Every
        /// stage starts with a stiffness factor of 1.
        /// </summary>
        public void CreateNewWallElementActivation(Stage stage, WallElement wallElement)
        {
            // Each stage is compared with == against the given stage, whereas ActivateFromStage
            // compares Ids.
            DesignSection designSection = stage.Parent;
            bool isActive = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage == stage)
                {
                    isActive = true;
                }
                // The outer map is created on the first iteration only, and an empty StageList
                // leaves the element without a map.
                if (!designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
                {
                    designSection.StageWallElementDependentDataDictionary.Add(wallElement, new Dictionary<Stage, WallElementStageDependentData>());
                }
                // A new data object is made for each stage, so editing one stage's entry never
                // changes another's.
                WallElementStageDependentData wallElementStageDependentData = new WallElementStageDependentData();
                wallElementStageDependentData.Active = isActive;
                // Each stage gets its own PhysicalPure instance for the factor rather than one
                // shared object.
                wallElementStageDependentData.StiffnessFactor = new PhysicalPure(1);
                // Add throws if the element already has an entry for localStage, so this is meant
                // for an element being created, not for one that already has stage data.
                designSection.StageWallElementDependentDataDictionary[wallElement].Add(localStage, wallElementStageDependentData);
            }
        }
        /// <summary>
        /// Takes the section directly rather than through a stage, so it can be called even when no
        /// stage is at hand.
        /// </summary>
        public void DeleteWallElementActivation(DesignSection designSection, WallElement wallElement)
        {
            // Removes the element's whole stage map. ActivateFromStage or
            // CreateNewWallElementActivation would build a new one.
            designSection.StageWallElementDependentDataDictionary.Remove(wallElement);
        }

        //COMBINEDWALLELEMENT
        public void ActivateFromStage(CombinedWallElement combinedWallElement, Stage stage)
        {
            // Works on the separate combined-wall-element dictionary.
            // GetActiveBaseWallElementsByStage and GetActiveCombinedWallElementsByStage read what
            // this writes.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
            {
                // A combined element with no map gets an empty one, which the loop then fills from
                // the target stage onward.
                designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    // Entries for stages before the target are not created here, and the
                    // Is...ActiveInStage checks treat such a missing entry as inactive.
                    if (!designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].ContainsKey(localStage))
                    {
                        designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].Add(localStage, new CombinedWallElementStageDependentData());
                    }
                    // Only Active is written, and any other values in an existing combined-element
                    // entry are kept.
                    designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - combinedWallElement Event - MODIFY");
            // The event carries the combined element, typed as CombinedWallElement, so subscribers
            // to wall-element events do not receive it.
            WeakReferenceMessenger.Default.Send(new Event<CombinedWallElement>(EventType.MODIFY, combinedWallElement));
        }

        /// <summary>
        /// Unlike GetActiveBaseWallElementsByStage, this query applies IsElementVisible to combined
        /// wall elements, so a hidden combined element appears there but not here.
        /// </summary>
        public List<CombinedWallElement> GetActiveCombinedWallElementsByStage(Stage stage)
        {
            DesignSection designSection = stage.Parent;
            List<CombinedWallElement> activeElements = new List<CombinedWallElement>();
            foreach (var kvp in designSection.StageCombinedWallElementDependentDataDictionary)
            {
                var element = kvp.Key;
                // Hidden combined elements are skipped before their stage entries are read.
                if (designSection.IsElementVisible(element))
                {
                    foreach (var stageSnapshot in kvp.Value)
                    {
                        var snapshotStage = stageSnapshot.Key;
                        var snapshot = stageSnapshot.Value;

                        if (snapshotStage == stage && snapshot.Active)
                        {
                            activeElements.Add(element);
                        }
                    }
                }
            }
            return activeElements;
        }

        /// <summary>
        /// Sets the combined element inactive from the target stage to the end of StageList,
        /// creating missing entries, and then sends MODIFY.
        /// </summary>
        public void DeactivateFromStage(CombinedWallElement combinedWallElement, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
            {
                designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].ContainsKey(localStage))
                    {
                        // A stage that had no entry gets a default one, so afterwards the element
                        // has an entry for every stage from the target onward.
                        designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].Add(localStage, new CombinedWallElementStageDependentData());
                    }
                    // Earlier stages keep their flags, so the element stays active up to the stage
                    // before the target.
                    designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - CombinedWallElement Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<CombinedWallElement>(EventType.MODIFY, combinedWallElement));
        }

        /// <summary>
        /// Unlike CreateNewWallElementActivation, no stiffness factor is set. Each entry carries
        /// only the Active flag on top of CombinedWallElementStageDependentData's own defaults.
        /// </summary>
        public void CreateNewCombinedWallElementActivation(Stage stage, CombinedWallElement combinedWallElement)
        {
            DesignSection designSection = stage.Parent;
            bool isActive = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage == stage)
                {
                    isActive = true;
                }
                // The map is created lazily on the first pass, and with an empty StageList nothing
                // is created.
                if (!designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
                {
                    designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
                }
                // Stages before the given one are inactive and the rest active, by the same latch
                // used for walls.
                CombinedWallElementStageDependentData combinedWallElementStageDependentData = new CombinedWallElementStageDependentData();
                combinedWallElementStageDependentData.Active = isActive;

                designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].Add(localStage, combinedWallElementStageDependentData);
            }
        }
        /// <summary>
        /// Takes the section explicitly and removes the element's entire stage map.
        /// </summary>
        public void DeleteCombinedWallElementActivation(DesignSection designSection, CombinedWallElement combinedWallElement)
        {
            // Remove returns false for an unknown element, so no check is needed first.
            designSection.StageCombinedWallElementDependentDataDictionary.Remove(combinedWallElement);
        }

        // WALER
        public List<Waler> GetActiveWalersByStage(Stage stage)
        {
            // The Get...ByStage queries for these element kinds are answered by ModelAnalyzer
            // rather than computed here.
            return ModelAnalyzer.GetActiveWalersByStage(stage);
        }
        /// <summary>
        /// Answered by ModelAnalyzer, not by the visibility-filtered scan used for wall elements in
        /// this class.
        /// </summary>
        public List<TieBack> GetActiveTieBacksByStage(Stage stage)
        {
            // The stage alone is passed on, so ModelAnalyzer must find the section from the stage
            // itself.
            return ModelAnalyzer.GetActiveTieBacksByStage(stage);
        }

        // TIEBACK
        public void ActivateFromStage(TieBack tieBack, Stage stage)
        {
            // The section comes from stage.Parent. Tieback entries from the target stage onward
            // become active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageTieBackDependentDataDictionary.ContainsKey(tieBack))
            {
                designSection.StageTieBackDependentDataDictionary.Add(tieBack, new Dictionary<Stage, TieBackStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageTieBackDependentDataDictionary[tieBack].ContainsKey(localStage))
                    {
                        designSection.StageTieBackDependentDataDictionary[tieBack].Add(localStage, new TieBackStageDependentData());
                    }
                    // Only Active is written, so NewPinit and other values already in an entry are
                    // kept, and only newly created entries start from defaults.
                    designSection.StageTieBackDependentDataDictionary[tieBack][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - TieBack Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.MODIFY, tieBack));
        }

        /// <summary>
        /// Deactivating keeps the tieback's per-stage values and changes only Active, so a later
        /// reactivation finds the same values still in place.
        /// </summary>
        public void DeactivateFromStage(TieBack tieBack, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageTieBackDependentDataDictionary.ContainsKey(tieBack))
            {
                designSection.StageTieBackDependentDataDictionary.Add(tieBack, new Dictionary<Stage, TieBackStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageTieBackDependentDataDictionary[tieBack].ContainsKey(localStage))
                    {
                        designSection.StageTieBackDependentDataDictionary[tieBack].Add(localStage, new TieBackStageDependentData());
                    }
                    // Stages before the target are untouched, so the tieback remains active up to
                    // the stage before.
                    designSection.StageTieBackDependentDataDictionary[tieBack][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - TieBack Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.MODIFY, tieBack));
        }

        // GEOGRID
        public List<Geogrid> GetActiveGeogridsByStage(Stage stage)
        {
            // Delegated to ModelAnalyzer like the other element queries below it.
            return ModelAnalyzer.GetActiveGeogridsByStage(stage);
        }

        //GEOGRID
        public void ActivateFromStage(Geogrid geogrid, Stage stage)
        {
            // Geogrid entries are created on demand for the target stage and every later one, then
            // flagged active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
            {
                designSection.StageGeogridDependentDataDictionary.Add(geogrid, new Dictionary<Stage, GeogridStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageGeogridDependentDataDictionary[geogrid].ContainsKey(localStage))
                    {
                        designSection.StageGeogridDependentDataDictionary[geogrid].Add(localStage, new GeogridStageDependentData());
                    }
                    // Calling this twice from the same stage is harmless. The entries are reused,
                    // Active is set true again, and a second event is sent.
                    designSection.StageGeogridDependentDataDictionary[geogrid][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Geogrid Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.MODIFY, geogrid));
        }

        /// <summary>
        /// Mirror of the geogrid activation: the target stage and later ones are set inactive and
        /// MODIFY is sent.
        /// </summary>
        public void DeactivateFromStage(Geogrid geogrid, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
            {
                designSection.StageGeogridDependentDataDictionary.Add(geogrid, new Dictionary<Stage, GeogridStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageGeogridDependentDataDictionary[geogrid].ContainsKey(localStage))
                    {
                        // A new default entry is added for stages the geogrid had no data for, so
                        // the deactivation is recorded explicitly.
                        designSection.StageGeogridDependentDataDictionary[geogrid].Add(localStage, new GeogridStageDependentData());
                    }
                    designSection.StageGeogridDependentDataDictionary[geogrid][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Geogrid Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.MODIFY, geogrid));
        }

        // GEOPILE
        public List<Geopile> GetActiveGeopilesByStage(Stage stage)
        {
            // Geopile queries come from ModelAnalyzer, so the flags written by the methods below
            // are what it can read.
            return ModelAnalyzer.GetActiveGeopilesByStage(stage);
        }

        //GEOPILE
        public void ActivateFromStage(Geopile geopile, Stage stage)
        {
            // The geopile map is created when missing. Then every stage from the one whose Id
            // matches to the end of StageList is set active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
            {
                designSection.StageGeopileDependentDataDictionary.Add(geopile, new Dictionary<Stage, GeopileStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageGeopileDependentDataDictionary[geopile].ContainsKey(localStage))
                    {
                        designSection.StageGeopileDependentDataDictionary[geopile].Add(localStage, new GeopileStageDependentData());
                    }
                    designSection.StageGeopileDependentDataDictionary[geopile][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Geopile Event - MODIFY");
            // MODIFY is sent even if no stage matched, so a caller can use this just to refresh
            // listeners.
            WeakReferenceMessenger.Default.Send(new Event<Geopile>(EventType.MODIFY, geopile));
        }

        /// <summary>
        /// Sets the geopile inactive from the matched stage onward, creating entries as needed, and
        /// leaves earlier stages as they were.
        /// </summary>
        public void DeactivateFromStage(Geopile geopile, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
            {
                designSection.StageGeopileDependentDataDictionary.Add(geopile, new Dictionary<Stage, GeopileStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageGeopileDependentDataDictionary[geopile].ContainsKey(localStage))
                    {
                        designSection.StageGeopileDependentDataDictionary[geopile].Add(localStage, new GeopileStageDependentData());
                    }
                    // Entries already present for a stage in this range keep all their fields
                    // except Active.
                    designSection.StageGeopileDependentDataDictionary[geopile][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Geopile Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Geopile>(EventType.MODIFY, geopile));
        }

        // STRUT
        public List<Strut> GetActiveStrutsByStage(Stage stage)
        {
            // Struts are listed by ModelAnalyzer for the given stage.
            return ModelAnalyzer.GetActiveStrutsByStage(stage);
        }

        //STRUTS
        public void ActivateFromStage(Strut strut, Stage stage)
        {
            // Only the strut's own flag changes. The entries of the walers it bears on, created in
            // CreateNewStageActivationForStructuralElements, are not touched.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                designSection.StageStrutDependentDataDictionary.Add(strut, new Dictionary<Stage, StrutStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageStrutDependentDataDictionary[strut].ContainsKey(localStage))
                    {
                        designSection.StageStrutDependentDataDictionary[strut].Add(localStage, new StrutStageDependentData());
                    }
                    // Example: StageList [S1, S2, S3], a strut active only in S1, activated from
                    // S3. S1 stays true, S2 keeps its value, and S3 becomes true.
                    designSection.StageStrutDependentDataDictionary[strut][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Strut Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Strut>(EventType.MODIFY, strut));
        }

        /// <summary>
        /// Deactivates the strut from the matched stage to the last one. Its walers' entries are
        /// not changed by this call.
        /// </summary>
        public void DeactivateFromStage(Strut strut, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                designSection.StageStrutDependentDataDictionary.Add(strut, new Dictionary<Stage, StrutStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageStrutDependentDataDictionary[strut].ContainsKey(localStage))
                    {
                        designSection.StageStrutDependentDataDictionary[strut].Add(localStage, new StrutStageDependentData());
                    }
                    designSection.StageStrutDependentDataDictionary[strut][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Strut Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Strut>(EventType.MODIFY, strut));
        }

        // RAKER
        public List<Raker> GetActiveRakersByStage(Stage stage)
        {
            // Raker queries likewise go to ModelAnalyzer.
            return ModelAnalyzer.GetActiveRakersByStage(stage);
        }

        //RAKER
        public void ActivateFromStage(Raker raker, Stage stage)
        {
            // Entries before the target stage are never created here, so a raker activated from a
            // late stage may have no entries for the early ones, and the activity checks read
            // those as inactive.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                designSection.StageRakerDependentDataDictionary.Add(raker, new Dictionary<Stage, RakerStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageRakerDependentDataDictionary[raker].ContainsKey(localStage))
                    {
                        // A default RakerStageDependentData is added where the raker had none for
                        // the stage, and then its flag is set.
                        designSection.StageRakerDependentDataDictionary[raker].Add(localStage, new RakerStageDependentData());
                    }
                    designSection.StageRakerDependentDataDictionary[raker][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Raker Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.MODIFY, raker));
        }

        /// <summary>
        /// Turns the raker off from the matched stage onward and keeps earlier stages unchanged.
        /// </summary>
        public void DeactivateFromStage(Raker raker, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                designSection.StageRakerDependentDataDictionary.Add(raker, new Dictionary<Stage, RakerStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageRakerDependentDataDictionary[raker].ContainsKey(localStage))
                    {
                        designSection.StageRakerDependentDataDictionary[raker].Add(localStage, new RakerStageDependentData());
                    }
                    designSection.StageRakerDependentDataDictionary[raker][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Raker Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.MODIFY, raker));
        }

        // SLAB
        public List<Slab> GetActiveSlabsByStage(Stage stage)
        {
            // Slab queries are answered by ModelAnalyzer.
            return ModelAnalyzer.GetActiveSlabsByStage(stage);
        }

        // SLAB
        public void ActivateFromStage(Slab slab, Stage stage)
        {
            // Only Active is written. Live load, strain and the X/Q values already in a slab's
            // entries are kept, while newly created entries start from SlabStageDependentData's
            // defaults.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
            {
                designSection.StageSlabDependentDataDictionary.Add(slab, new Dictionary<Stage, SlabStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSlabDependentDataDictionary[slab].ContainsKey(localStage))
                    {
                        designSection.StageSlabDependentDataDictionary[slab].Add(localStage, new SlabStageDependentData());
                    }
                    // Once the target Id has been seen, every later stage in the list is set, even
                    // if that stage was already active.
                    designSection.StageSlabDependentDataDictionary[slab][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Slab Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Slab>(EventType.MODIFY, slab));
        }

        /// <summary>
        /// Turns the slab off from the matched stage onward. Its load and strain values in those
        /// stages remain stored.
        /// </summary>
        public void DeactivateFromStage(Slab slab, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
            {
                designSection.StageSlabDependentDataDictionary.Add(slab, new Dictionary<Stage, SlabStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSlabDependentDataDictionary[slab].ContainsKey(localStage))
                    {
                        designSection.StageSlabDependentDataDictionary[slab].Add(localStage, new SlabStageDependentData());
                    }
                    // Turning a slab off does not clear its live load, so reactivating it brings
                    // back the same stored values.
                    designSection.StageSlabDependentDataDictionary[slab][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Slab Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Slab>(EventType.MODIFY, slab));
        }

        // FIXEDSUPPORT
        public List<FixedSupport> GetActiveFixedSupportsByStage(Stage stage)
        {
            // Fixed supports are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveFixedSupportsByStage(stage);
        }

        //FIXEDSUPPORT
        public void ActivateFromStage(FixedSupport fixedSupport, Stage stage)
        {
            // Same range rule: fixed-support entries from the matched stage to the end of
            // StageList are created if missing and set active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
            {
                designSection.StageFixedSupportDependentDataDictionary.Add(fixedSupport, new Dictionary<Stage, FixedSupportStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageFixedSupportDependentDataDictionary[fixedSupport].ContainsKey(localStage))
                    {
                        designSection.StageFixedSupportDependentDataDictionary[fixedSupport].Add(localStage, new FixedSupportStageDependentData());
                    }
                    designSection.StageFixedSupportDependentDataDictionary[fixedSupport][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - FixedSupport Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<FixedSupport>(EventType.MODIFY, fixedSupport));
        }

        /// <summary>
        /// Sets the fixed support inactive from the matched stage onward, then sends MODIFY.
        /// </summary>
        public void DeactivateFromStage(FixedSupport fixedSupport, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
            {
                designSection.StageFixedSupportDependentDataDictionary.Add(fixedSupport, new Dictionary<Stage, FixedSupportStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageFixedSupportDependentDataDictionary[fixedSupport].ContainsKey(localStage))
                    {
                        designSection.StageFixedSupportDependentDataDictionary[fixedSupport].Add(localStage, new FixedSupportStageDependentData());
                    }
                    designSection.StageFixedSupportDependentDataDictionary[fixedSupport][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - FixedSupport Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<FixedSupport>(EventType.MODIFY, fixedSupport));
        }

        // SPRING
        public List<Spring> GetActiveSpringsByStage(Stage stage)
        {
            // Springs are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveSpringsByStage(stage);
        }

        //SPRING
        public void ActivateFromStage(Spring spring, Stage stage)
        {
            // Only the spring's flag changes. Its waler, if any, keeps its own entries unchanged.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSpringDependentDataDictionary.ContainsKey(spring))
            {
                designSection.StageSpringDependentDataDictionary.Add(spring, new Dictionary<Stage, SpringStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSpringDependentDataDictionary[spring].ContainsKey(localStage))
                    {
                        designSection.StageSpringDependentDataDictionary[spring].Add(localStage, new SpringStageDependentData());
                    }
                    designSection.StageSpringDependentDataDictionary[spring][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Spring Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.MODIFY, spring));
        }

        /// <summary>
        /// Deactivates the spring from the matched stage onward, keeps earlier stages, and notifies
        /// listeners.
        /// </summary>
        public void DeactivateFromStage(Spring spring, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSpringDependentDataDictionary.ContainsKey(spring))
            {
                designSection.StageSpringDependentDataDictionary.Add(spring, new Dictionary<Stage, SpringStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSpringDependentDataDictionary[spring].ContainsKey(localStage))
                    {
                        designSection.StageSpringDependentDataDictionary[spring].Add(localStage, new SpringStageDependentData());
                    }
                    designSection.StageSpringDependentDataDictionary[spring][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Spring Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.MODIFY, spring));
        }

        // SLIPRESTRAINT
        public List<SlipRestraint> GetActiveSlipRestraintsByStage(Stage stage)
        {
            // Slip restraints are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveSlipRestraintsByStage(stage);
        }

        //SLIPRESTRAINT
        public void ActivateFromStage(SlipRestraint slipRestraint, Stage stage)
        {
            // Entries are created on demand and set active from the stage whose Id matches through
            // the last stage.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
            {
                designSection.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].ContainsKey(localStage))
                    {
                        designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].Add(localStage, new SlipRestraintStageDependentData());
                    }
                    designSection.StageSlipRestraintDependentDataDictionary[slipRestraint][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - SlipRestraint Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.MODIFY, slipRestraint));
        }

        /// <summary>
        /// Sets the slip restraint inactive from the matched stage to the end, then sends MODIFY.
        /// </summary>
        public void DeactivateFromStage(SlipRestraint slipRestraint, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
            {
                designSection.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].ContainsKey(localStage))
                    {
                        designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].Add(localStage, new SlipRestraintStageDependentData());
                    }
                    designSection.StageSlipRestraintDependentDataDictionary[slipRestraint][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - SlipRestraint Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.MODIFY, slipRestraint));
        }

        /// <summary>
        /// Builds a complete map for a new slip restraint, with one entry per stage in StageList.
        /// </summary>
        public void CreateNewSlipRestraintActivation(Stage stage, SlipRestraint slipRestraint)
        {
            DesignSection designSection = stage.Parent;
            bool isActive = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage == stage)
                {
                    // From the given stage on, isActive stays true, so the restraint is inactive
                    // before it and active from it onward.
                    isActive = true;
                }
                if (!designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
                {
                    designSection.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());
                }
                SlipRestraintStageDependentData slipRestraintStageDependentData = new SlipRestraintStageDependentData();
                // Each entry is a new SlipRestraintStageDependentData with only Active set, and
                // there is no stiffness factor as wall elements have.
                slipRestraintStageDependentData.Active = isActive;
                designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].Add(localStage, slipRestraintStageDependentData);
            }
        }
        /// <summary>
        /// Removes the slip restraint's whole stage map from the given section.
        /// </summary>
        public void DeleteSlipRestraintActivation(DesignSection designSection, SlipRestraint slipRestraint)
        {
            designSection.StageSlipRestraintDependentDataDictionary.Remove(slipRestraint);
        }

        // ANNULARRING
        public List<AnnularRing> GetActiveAnnularRingsByStage(Stage stage)
        {
            // Annular rings are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveAnnularRingsByStage(stage);
        }

        //ANNULARRING
        public void ActivateFromStage(AnnularRing AnnularRing, Stage stage)
        {
            // Annular-ring entries from the matched stage to the end are created if missing and
            // set active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageAnnularRingDependentDataDictionary.ContainsKey(AnnularRing))
            {
                designSection.StageAnnularRingDependentDataDictionary.Add(AnnularRing, new Dictionary<Stage, AnnularRingStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageAnnularRingDependentDataDictionary[AnnularRing].ContainsKey(localStage))
                    {
                        designSection.StageAnnularRingDependentDataDictionary[AnnularRing].Add(localStage, new AnnularRingStageDependentData());
                    }
                    designSection.StageAnnularRingDependentDataDictionary[AnnularRing][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - AnnularRing Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.MODIFY, AnnularRing));
        }

        /// <summary>
        /// Sets the annular ring inactive from the matched stage onward, with missing entries
        /// created as default data.
        /// </summary>
        public void DeactivateFromStage(AnnularRing AnnularRing, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageAnnularRingDependentDataDictionary.ContainsKey(AnnularRing))
            {
                designSection.StageAnnularRingDependentDataDictionary.Add(AnnularRing, new Dictionary<Stage, AnnularRingStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageAnnularRingDependentDataDictionary[AnnularRing].ContainsKey(localStage))
                    {
                        designSection.StageAnnularRingDependentDataDictionary[AnnularRing].Add(localStage, new AnnularRingStageDependentData());
                    }
                    designSection.StageAnnularRingDependentDataDictionary[AnnularRing][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - AnnularRing Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.MODIFY, AnnularRing));
        }

        // PRESCRIBECONDITION
        public List<PrescribedCondition> GetActivePrescribedConditionsByStage(Stage stage)
        {
            // Prescribed conditions are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActivePrescribedConditionsByStage(stage);
        }

        // PRESCRIBEDCONDITION
        public void ActivateFromStage(PrescribedCondition prescribedCondition, Stage stage)
        {
            // The condition's map is created on demand. Entries from the matched stage on are then
            // set active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribedCondition, new Dictionary<Stage, PrescribedConditionStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].ContainsKey(localStage))
                    {
                        designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].Add(localStage, new PrescribedConditionStageDependentData());
                    }
                    designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - PrescribedCondition Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.MODIFY, prescribedCondition));
        }

        /// <summary>
        /// Deactivates the condition from the matched stage through the last stage and notifies
        /// listeners.
        /// </summary>
        public void DeactivateFromStage(PrescribedCondition prescribedCondition, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribedCondition, new Dictionary<Stage, PrescribedConditionStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].ContainsKey(localStage))
                    {
                        designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].Add(localStage, new PrescribedConditionStageDependentData());
                    }
                    designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - PrescribedCondition Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.MODIFY, prescribedCondition));
        }

        // SURFACESURCHARGE
        public List<SurfaceSurcharge> GetActiveSurfaceSurchargesByStage(Stage stage)
        {
            // Surface surcharges are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveSurfaceSurchargesByStage(stage);
        }

        // SURFACESURCHARGE
        public void ActivateFromStage(SurfaceSurcharge surfaceSurcharge, Stage stage)
        {
            // Unlike the wall surcharge overload, activation here leaves the Multiplier of
            // existing entries as it was.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, new Dictionary<Stage, SurfaceSurchargeStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].ContainsKey(localStage))
                    {
                        designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].Add(localStage, new SurfaceSurchargeStageDependentData());
                    }
                    designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - SurfaceSurcharge Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SurfaceSurcharge>(EventType.MODIFY, surfaceSurcharge));
        }

        /// <summary>
        /// Sets the surface surcharge inactive from the matched stage onward. Multipliers stored in
        /// those entries remain.
        /// </summary>
        public void DeactivateFromStage(SurfaceSurcharge surfaceSurcharge, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, new Dictionary<Stage, SurfaceSurchargeStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].ContainsKey(localStage))
                    {
                        designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].Add(localStage, new SurfaceSurchargeStageDependentData());
                    }
                    designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - PrescribeSurfaceSurchargedCondition Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SurfaceSurcharge>(EventType.MODIFY, surfaceSurcharge));
        }

        // SURFACELINELOAD
        public List<SurfaceLineLoad> GetActiveSurfaceLineLoadsByStage(Stage stage)
        {
            // Surface line loads are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveSurfaceLineLoadsByStage(stage);
        }

        // SURFACELINELOAD
        public void ActivateFromStage(SurfaceLineLoad surfaceLineLoad, Stage stage)
        {
            // Entries from the matched stage to the end are created if needed and set active, and
            // no multiplier is written.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].ContainsKey(localStage))
                    {
                        designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].Add(localStage, new SurfaceLineLoadStageDependentData());
                    }
                    designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - SurfaceSurcharge Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SurfaceLineLoad>(EventType.MODIFY, surfaceLineLoad));
        }

        /// <summary>
        /// Turns the surface line load off from the matched stage onward and then sends MODIFY.
        /// </summary>
        public void DeactivateFromStage(SurfaceLineLoad surfaceLineLoad, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].ContainsKey(localStage))
                    {
                        designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].Add(localStage, new SurfaceLineLoadStageDependentData());
                    }
                    designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - SurfaceLineLoad Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<SurfaceLineLoad>(EventType.MODIFY, surfaceLineLoad));
        }

        // ADDLOAD
        public List<WallSurcharge> GetActiveWallSurchargesByStage(Stage stage)
        {
            // Wall surcharges are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveWallSurchargesByStage(stage);
        }

        //ADDLOAD
        public void ActivateFromStage(WallSurcharge wallSurcharge, Stage stage)
        {
            // Entries from the matched stage onward are created if missing, then activated and
            // given a fresh multiplier.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge, new Dictionary<Stage, WallSurchargeStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].ContainsKey(localStage))
                    {
                        designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].Add(localStage, new WallSurchargeStageDependentData());
                    }
                    designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][localStage].Active = true;
                    // Reactivating a wall surcharge resets its multiplier to 1 in every affected
                    // stage, discarding any earlier multiplier.
                    designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][localStage].Multiplier = new PhysicalPure(1);
                }
            }
            logger.Debug("EVENT SND - WallSurcharge Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<WallSurcharge>(EventType.MODIFY, wallSurcharge));
        }

        /// <summary>
        /// Deactivation leaves the multiplier alone, so only activation resets it.
        /// </summary>
        public void DeactivateFromStage(WallSurcharge wallSurcharge, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge, new Dictionary<Stage, WallSurchargeStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].ContainsKey(localStage))
                    {
                        designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].Add(localStage, new WallSurchargeStageDependentData());
                    }
                    // Example: [S1, S2, S3] with multiplier 2 in S3, deactivated from S3. S3 keeps
                    // multiplier 2 but becomes inactive, and a later activation from S3 would
                    // reset it to 1.
                    designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - WallSurcharge Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<WallSurcharge>(EventType.MODIFY, wallSurcharge));
        }


        // WALLLINELOAD
        public List<WallLineLoad> GetActiveWallLineLoadsByStage(Stage stage)
        {
            // Wall line loads are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveWallLineLoadsByStage(stage);
        }

        //WALLLINELOAD
        public void ActivateFromStage(WallLineLoad wallLineLoad, Stage stage)
        {
            // Like wall surcharges, each entry from the matched stage onward is activated and gets
            // a new unit multiplier.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, new Dictionary<Stage, WallLineLoadStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].ContainsKey(localStage))
                    {
                        designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].Add(localStage, new WallLineLoadStageDependentData());
                    }
                    designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][localStage].Active = true;
                    // Reactivating a wall line load likewise resets its multiplier to 1 from this
                    // stage onward.
                    designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][localStage].Multiplier = new PhysicalPure(1);
                }
            }
            logger.Debug("EVENT SND - WallLineLoad Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.MODIFY, wallLineLoad));
        }

        /// <summary>
        /// Sets the wall line load inactive from the matched stage onward and keeps its stored
        /// multipliers.
        /// </summary>
        public void DeactivateFromStage(WallLineLoad wallLineLoad, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, new Dictionary<Stage, WallLineLoadStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].ContainsKey(localStage))
                    {
                        designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].Add(localStage, new WallLineLoadStageDependentData());
                    }
                    designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - WallLineLoad Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.MODIFY, wallLineLoad));
        }

        // FOOTING3D
        public List<Footing3D> GetActiveFooting3DByStage(Stage stage)
        {
            // 3D footings are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveFooting3DByStage(stage);
        }

        //FOOTING3D
        public void ActivateFromStage(Footing3D footing3D, Stage stage)
        {
            // Footing entries from the matched stage to the end are created when missing and set
            // active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
            {
                designSection.StageFooting3DDependentDataDictionary.Add(footing3D, new Dictionary<Stage, Footing3DStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageFooting3DDependentDataDictionary[footing3D].ContainsKey(localStage))
                    {
                        designSection.StageFooting3DDependentDataDictionary[footing3D].Add(localStage, new Footing3DStageDependentData());
                    }
                    designSection.StageFooting3DDependentDataDictionary[footing3D][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Footing3D Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.MODIFY, footing3D));

        }

        /// <summary>
        /// Sets the footing inactive from the matched stage onward and sends MODIFY.
        /// </summary>
        public void DeactivateFromStage(Footing3D footing3D, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
            {
                designSection.StageFooting3DDependentDataDictionary.Add(footing3D, new Dictionary<Stage, Footing3DStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageFooting3DDependentDataDictionary[footing3D].ContainsKey(localStage))
                    {
                        designSection.StageFooting3DDependentDataDictionary[footing3D].Add(localStage, new Footing3DStageDependentData());
                    }
                    designSection.StageFooting3DDependentDataDictionary[footing3D][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Footing3D Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.MODIFY, footing3D));

        }

        // BUILDING3D
        public List<Building3D> GetActiveBuilding3DByStage(Stage stage)
        {
            // 3D buildings are listed by ModelAnalyzer.
            return ModelAnalyzer.GetActiveBuilding3DByStage(stage);
        }

        //Building3D
        public void ActivateFromStage(Building3D building3D, Stage stage)
        {
            // The building's map is created on demand. Every stage from the matched one onward is
            // then set active.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageBuilding3DDependentDataDictionary.ContainsKey(building3D))
            {
                designSection.StageBuilding3DDependentDataDictionary.Add(building3D, new Dictionary<Stage, Building3DStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageBuilding3DDependentDataDictionary[building3D].ContainsKey(localStage))
                    {
                        designSection.StageBuilding3DDependentDataDictionary[building3D].Add(localStage, new Building3DStageDependentData());
                    }
                    designSection.StageBuilding3DDependentDataDictionary[building3D][localStage].Active = true;
                }
            }
            logger.Debug("EVENT SND - Building3D Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.MODIFY, building3D));

        }

        /// <summary>
        /// Sets the building inactive from the matched stage onward, creating default entries where
        /// needed.
        /// </summary>
        public void DeactivateFromStage(Building3D building3D, Stage stage)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageBuilding3DDependentDataDictionary.ContainsKey(building3D))
            {
                designSection.StageBuilding3DDependentDataDictionary.Add(building3D, new Dictionary<Stage, Building3DStageDependentData>());
            }
            bool stageFounded = false;
            foreach (Stage localStage in designSection.StageList)
            {
                if (localStage.Id == stage.Id)
                {
                    stageFounded = true;
                }
                if (stageFounded)
                {
                    if (!designSection.StageBuilding3DDependentDataDictionary[building3D].ContainsKey(localStage))
                    {
                        designSection.StageBuilding3DDependentDataDictionary[building3D].Add(localStage, new Building3DStageDependentData());
                    }
                    designSection.StageBuilding3DDependentDataDictionary[building3D][localStage].Active = false;
                }
            }
            logger.Debug("EVENT SND - Building3D Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.MODIFY, building3D));

        }

        /// <summary>
        /// Returns each wall element, fixed support, raker, slab, spring, strut and tieback that is
        /// active in at least one stage. Duplicates are dropped with List.Contains, and the order
        /// is first appearance by stage and then by type. Other element kinds are not included.
        /// </summary>
        public List<BaseStructuralElement> GetStructuralElementsThatAreActiveAtLeastOnce(DesignSection designSection)
        {
            // Built fresh on each call. An empty StageList gives an empty list.
            List<BaseStructuralElement> structuralElementsThatAreActiveAtLeastOnce = new List<BaseStructuralElement>();
            // For each stage, the seven queries run in a fixed order. Wall elements come from the
            // local visibility-filtered query and the rest from ModelAnalyzer.
            foreach (Stage stage in designSection.StageList)
            {
                //WALLELEMENT
                foreach (WallElement wallelement in GetActiveWallElementsByStage(stage))
                {
                    // Contains uses the elements' Equals, so an element active in several stages
                    // is kept once, at the position of its first active stage.
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(wallelement))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(wallelement);
                    }
                }
                //FIXEDSUPPORT
                foreach (FixedSupport fixedSupport in GetActiveFixedSupportsByStage(stage))
                {
                    // A fixed support first active in stage S2 appears after every element found
                    // in stage S1, whatever its type.
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(fixedSupport))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(fixedSupport);
                    }
                }
                //RAKER
                foreach (Raker raker in GetActiveRakersByStage(stage))
                {
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(raker))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(raker);
                    }
                }
                //SLAB
                foreach (Slab slab in GetActiveSlabsByStage(stage))
                {
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(slab))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(slab);
                    }
                }
                //SPRING
                foreach (Spring spring in GetActiveSpringsByStage(stage))
                {
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(spring))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(spring);
                    }
                }
                //STRUT
                foreach (Strut strut in GetActiveStrutsByStage(stage))
                {
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(strut))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(strut);
                    }
                }
                //TIEBACK
                foreach (TieBack tieBack in GetActiveTieBacksByStage(stage))
                {
                    if (!structuralElementsThatAreActiveAtLeastOnce.Contains(tieBack))
                    {
                        structuralElementsThatAreActiveAtLeastOnce.Add(tieBack);
                    }
                }
            }
            // Geogrids, geopiles, slip restraints, annular rings, walers and combined wall
            // elements are not queried, so they never appear here.
            return structuralElementsThatAreActiveAtLeastOnce;
        }

        /// <summary>
        /// Picks the stage whose settings a new stage inherits. If the new stage is first and
        /// others exist, it uses the stage after it (StageList[1]). If the new stage is not in the
        /// list (index -1) and there are more than two stages, it uses StageList[0]. Otherwise it
        /// uses the stage just before it. It returns null when the new stage is the only one, and
        /// then callers leave the freshly created defaults unchanged. Example: with StageList [A,
        /// N, B] and N the new stage (index 1), the reference is A. With [N, A], the reference is
        /// A.
        /// </summary>
        private Stage FindReferenceStageForNewStage(Stage newStage)
        {
            // The section comes from the new stage, which must already be attached and present in
            // StageList for the index rules to apply.
            DesignSection designSection = newStage.Parent;
            Stage referenceStage = null;
            // IndexOf returns -1 when the stage is not in the list, and the branches below treat
            // that case separately.
            int indexOfNewStage = designSection.StageList.IndexOf(newStage);
            // A new stage in slot 0 has no predecessor, so it inherits from its successor instead.
            if (indexOfNewStage == 0 && designSection.StageList.Count > 1)
            {
                referenceStage = designSection.StageList[1];
            }
            else if (indexOfNewStage <= 0 && designSection.StageList.Count > 2)
            {
                // By this point index 0 with more than one stage has been handled above, so this
                // branch is effectively reached only for index -1. Example: a missing stage with
                // StageList [A, B, C] gets A.
                referenceStage = designSection.StageList[0];
            }
            else if (indexOfNewStage > 0)
            {
                // Example: StageList [A, B, N, C] with N at index 2 gives B as the reference.
                referenceStage = designSection.StageList[indexOfNewStage - 1];
            }
            // null means nothing is inherited. Each per-type step checks for it before copying.
            return referenceStage;
        }
        //WALL
        private void CreateNewStageActivationForWall(Stage stage, Stage referenceStage)
        {
            //WALL
            DesignSection designSection = stage.Parent;
            // At most two walls take part here, the section's left and right walls, and each only
            // if set.
            List<Wall> walls = new List<Wall>();
            if (designSection.WallLeft != null)
            {
                walls.Add(designSection.WallLeft);
            }
            if (designSection.WallRight != null)
            {
                walls.Add(designSection.WallRight);
            }
            // The first loop only guarantees an entry for the new stage. Nothing is copied until
            // the second loop.
            foreach (Wall wall in walls)
            {
                if (!designSection.StageWallDependentDataDictionary.ContainsKey(wall))
                {
                    designSection.StageWallDependentDataDictionary.Add(wall, new Dictionary<Stage, WallStageDependentData>());
                }
                // An existing entry for this stage is replaced rather than kept, so the wall
                // always starts from fresh defaults before the copy.
                if (!designSection.StageWallDependentDataDictionary[wall].ContainsKey(stage))
                {
                    designSection.StageWallDependentDataDictionary[wall].Add(stage, new WallStageDependentData());
                }
                else
                {
                    designSection.StageWallDependentDataDictionary[wall][stage] = new WallStageDependentData();
                }
            }
            // The copy runs after both walls have an entry for the new stage, so indexing by stage
            // cannot miss. The reference stage must already have an entry for each wall.
            if (referenceStage != null)
            {
                foreach (Wall wall in walls)
                {
                    // Indexing by referenceStage throws KeyNotFoundException if a wall lacks an
                    // entry for that stage.
                    WallStageDependentData wallStageDependentDataReferenceStage = designSection.StageWallDependentDataDictionary[wall][referenceStage];
                    // Only the Active flag is inherited, and any other wall field stays at the
                    // fresh default.
                    designSection.StageWallDependentDataDictionary[wall][stage].Active = wallStageDependentDataReferenceStage.Active;
                }
            }
        }

        //STRUCTURALELEMENT
        private void CreateNewStageActivationForStructuralElements(Stage stage, Stage referenceStage)
        {
            // The first pass adds an entry for the new stage to each element's map, creating the
            // map if needed.
            DesignSection designSection = stage.Parent;
            foreach (var structuralElement in designSection.StructuralElementList)
            {
                // Each 'as' yields null when the element is not that type, so only the blocks for
                // the matching types run. Several can run for one element if its class derives
                // from more than one listed type.
                WallElement wallElement = structuralElement as WallElement;
                CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                TieBack tieback = structuralElement as TieBack;
                Geogrid geogrid = structuralElement as Geogrid;
                Geopile geopile = structuralElement as Geopile;
                Strut strut = structuralElement as Strut;
                Raker raker = structuralElement as Raker;
                Slab slab = structuralElement as Slab;
                FixedSupport fixedSupport = structuralElement as FixedSupport;
                SlipRestraint slipRestraint = structuralElement as SlipRestraint;
                Spring spring = structuralElement as Spring;
                AnnularRing annularRing = structuralElement as AnnularRing;
                // When the element is itself a Waler, both waler variables start as that element.
                // The owner checks below then overwrite walerFirst only for elements that carry a
                // waler.
                Waler walerFirst = structuralElement as Waler;
                Waler walerSecond = structuralElement as Waler;
                // A tieback, raker, spring or strut points at the waler it bears on. That waler
                // gets its own entry for the new stage here, even if it is reached through its
                // owner before it is reached on its own.
                if (tieback != null)
                {
                    // For a tieback, walerFirst is replaced by the tieback's waler, which may be
                    // null.
                    walerFirst = tieback.Waler;
                }
                if (raker != null)
                {
                    walerFirst = raker.Waler;
                }
                if (spring != null)
                {
                    walerFirst = spring.Waler;
                }
                // A strut can bear on two walers, so the second one also needs an entry for the
                // new stage.
                if (strut != null)
                {
                    walerFirst = strut.Waler;
                    walerSecond = strut.SecondWaler;
                }
                if (wallElement != null)
                {
                    // The map is created for a wall element that had none, so the Add below cannot
                    // fail for lack of a map.
                    if (!designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
                    {
                        designSection.StageWallElementDependentDataDictionary.Add(wallElement, new Dictionary<Stage, WallElementStageDependentData>());
                    }
                    // Dictionary.Add throws if the element already has an entry for this stage.
                    // This relies on the stage being new to every element.
                    designSection.StageWallElementDependentDataDictionary[wallElement].Add(stage, new WallElementStageDependentData());
                }
                if (combinedWallElement != null)
                {
                    if (!designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
                    {
                        designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
                    }
                    // Combined wall elements get only a default entry here, and their Active flag
                    // is copied in the second pass.
                    designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].Add(stage, new CombinedWallElementStageDependentData());
                }
                if (tieback != null)
                {
                    if (!designSection.StageTieBackDependentDataDictionary.ContainsKey(tieback))
                    {
                        designSection.StageTieBackDependentDataDictionary.Add(tieback, new Dictionary<Stage, TieBackStageDependentData>());
                    }
                    // Tiebacks get a default entry here. The second pass then copies Active and
                    // sets NewPinit.
                    designSection.StageTieBackDependentDataDictionary[tieback].Add(stage, new TieBackStageDependentData());
                }
                if (geogrid != null)
                {
                    if (!designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
                    {
                        designSection.StageGeogridDependentDataDictionary.Add(geogrid, new Dictionary<Stage, GeogridStageDependentData>());
                    }
                    designSection.StageGeogridDependentDataDictionary[geogrid].Add(stage, new GeogridStageDependentData());
                }
                if (geopile != null)
                {
                    if (!designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
                    {
                        designSection.StageGeopileDependentDataDictionary.Add(geopile, new Dictionary<Stage, GeopileStageDependentData>());
                    }
                    designSection.StageGeopileDependentDataDictionary[geopile].Add(stage, new GeopileStageDependentData());
                }
                if (strut != null)
                {
                    if (!designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
                    {
                        designSection.StageStrutDependentDataDictionary.Add(strut, new Dictionary<Stage, StrutStageDependentData>());
                    }
                    designSection.StageStrutDependentDataDictionary[strut].Add(stage, new StrutStageDependentData());
                }
                if (raker != null)
                {
                    if (!designSection.StageRakerDependentDataDictionary.ContainsKey(raker))
                    {
                        designSection.StageRakerDependentDataDictionary.Add(raker, new Dictionary<Stage, RakerStageDependentData>());
                    }
                    // Rakers get a default entry. Their waler's entry was arranged through
                    // walerFirst above.
                    designSection.StageRakerDependentDataDictionary[raker].Add(stage, new RakerStageDependentData());
                }
                if (slab != null)
                {
                    if (!designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
                    {
                        designSection.StageSlabDependentDataDictionary.Add(slab, new Dictionary<Stage, SlabStageDependentData>());
                    }
                    // The slab's default entry is filled in the second pass with copies of the
                    // reference stage's quantities.
                    designSection.StageSlabDependentDataDictionary[slab].Add(stage, new SlabStageDependentData());
                }
                if (fixedSupport != null)
                {
                    if (!designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
                    {
                        designSection.StageFixedSupportDependentDataDictionary.Add(fixedSupport, new Dictionary<Stage, FixedSupportStageDependentData>());
                    }
                    designSection.StageFixedSupportDependentDataDictionary[fixedSupport].Add(stage, new FixedSupportStageDependentData());
                }
                if (slipRestraint != null)
                {
                    if (!designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
                    {
                        designSection.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());
                    }
                    designSection.StageSlipRestraintDependentDataDictionary[slipRestraint].Add(stage, new SlipRestraintStageDependentData());
                }
                if (spring != null)
                {
                    if (!designSection.StageSpringDependentDataDictionary.ContainsKey(spring))
                    {
                        designSection.StageSpringDependentDataDictionary.Add(spring, new Dictionary<Stage, SpringStageDependentData>());
                    }
                    designSection.StageSpringDependentDataDictionary[spring].Add(stage, new SpringStageDependentData());
                }
                if (annularRing != null)
                {
                    if (!designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularRing))
                    {
                        designSection.StageAnnularRingDependentDataDictionary.Add(annularRing, new Dictionary<Stage, AnnularRingStageDependentData>());
                    }
                    designSection.StageAnnularRingDependentDataDictionary[annularRing].Add(stage, new AnnularRingStageDependentData());
                }
                // walerFirst is the element itself when it is a Waler, or the waler of a tieback,
                // raker, spring or strut. It can still be null when the owner has no waler.
                if (walerFirst != null)
                {
                    if (!designSection.StageWalerDependentDataDictionary.ContainsKey(walerFirst))
                    {
                        designSection.StageWalerDependentDataDictionary.Add(walerFirst, new Dictionary<Stage, WalerStageDependentData>());
                    }
                    // Several elements can share a waler, so the stage entry is added only once.
                    // This guard keeps Add from throwing on the second owner.
                    if (!designSection.StageWalerDependentDataDictionary[walerFirst].ContainsKey(stage))
                    {
                        designSection.StageWalerDependentDataDictionary[walerFirst].Add(stage, new WalerStageDependentData());
                    }
                }
                // walerSecond is non-null only for a Waler element, which is then the same object
                // as walerFirst, or for a strut's SecondWaler. In the first case the ContainsKey
                // guard turns this block into a no-op.
                if (walerSecond != null)
                {
                    if (!designSection.StageWalerDependentDataDictionary.ContainsKey(walerSecond))
                    {
                        designSection.StageWalerDependentDataDictionary.Add(walerSecond, new Dictionary<Stage, WalerStageDependentData>());
                    }
                    if (!designSection.StageWalerDependentDataDictionary[walerSecond].ContainsKey(stage))
                    {
                        designSection.StageWalerDependentDataDictionary[walerSecond].Add(stage, new WalerStageDependentData());
                    }
                }

            }
            // The copy runs as a second pass so that every element, including walers reached
            // through their owners, already has an entry for the new stage before any lookup by
            // referenceStage or stage.
            if (referenceStage != null)
            {
                // Dispatch here uses 'is' in one else-if chain, so each element copies data for
                // one type only, whichever branch matches first.
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is WallElement)
                    {
                        // Throws KeyNotFoundException if the wall element has no entry for
                        // referenceStage, for example when it was activated only from a later
                        // stage.
                        WallElementStageDependentData wallElementStageDependentDataReferenceStage = designSection.StageWallElementDependentDataDictionary[(structuralElement as WallElement)][referenceStage];
                        WallElementStageDependentData wallElementStageDependentData = designSection.StageWallElementDependentDataDictionary[(structuralElement as WallElement)][stage];
                        wallElementStageDependentData.Active = wallElementStageDependentDataReferenceStage.Active;
                        // StiffnessFactor is assigned directly from the reference stage, whereas
                        // the slab fields below are rebuilt from their values.
                        wallElementStageDependentData.StiffnessFactor = wallElementStageDependentDataReferenceStage.StiffnessFactor;
                    }
                    else if (structuralElement is CombinedWallElement)
                    {
                        CombinedWallElementStageDependentData combinedWallElementStageDependentDataReferenceStage = designSection.StageCombinedWallElementDependentDataDictionary[(structuralElement as CombinedWallElement)][referenceStage];
                        // Only Active is copied for combined wall elements.
                        designSection.StageCombinedWallElementDependentDataDictionary[(structuralElement as CombinedWallElement)][stage].Active = combinedWallElementStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is TieBack)
                    {
                        TieBackStageDependentData tieBackStageDependentDataReferenceStage = designSection.StageTieBackDependentDataDictionary[(structuralElement as TieBack)][referenceStage];
                        TieBackStageDependentData tieBackStageDependentData = designSection.StageTieBackDependentDataDictionary[(structuralElement as TieBack)][stage];
                        tieBackStageDependentData.Active = tieBackStageDependentDataReferenceStage.Active;
                        // The initial tieback force is not inherited. Each new stage starts it at
                        // zero, while the active flag is inherited.
                        tieBackStageDependentData.NewPinit = new PhysicalForce(0);
                    }
                    else if (structuralElement is Geogrid)
                    {
                        GeogridStageDependentData geogridStageDependentDataReferenceStage = designSection.StageGeogridDependentDataDictionary[(structuralElement as Geogrid)][referenceStage];
                        // Geogrids, geopiles, struts, rakers, fixed supports, slip restraints,
                        // springs and annular rings all inherit only the Active flag.
                        designSection.StageGeogridDependentDataDictionary[(structuralElement as Geogrid)][stage].Active = geogridStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Geopile)
                    {
                        GeopileStageDependentData geopileStageDependentDataReferenceStage = designSection.StageGeopileDependentDataDictionary[(structuralElement as Geopile)][referenceStage];
                        designSection.StageGeopileDependentDataDictionary[(structuralElement as Geopile)][stage].Active = geopileStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Strut)
                    {
                        StrutStageDependentData strutStageDependentDataReferenceStage = designSection.StageStrutDependentDataDictionary[(structuralElement as Strut)][referenceStage];
                        // A strut's active flag is inherited, while its walers are copied only
                        // when they are themselves listed elements.
                        designSection.StageStrutDependentDataDictionary[(structuralElement as Strut)][stage].Active = strutStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Raker)
                    {
                        RakerStageDependentData rakerStageDependentDataReferenceStage = designSection.StageRakerDependentDataDictionary[(structuralElement as Raker)][referenceStage];
                        designSection.StageRakerDependentDataDictionary[(structuralElement as Raker)][stage].Active = rakerStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Slab)
                    {
                        // Example: a reference LiveLoad value of 5 gives a new PhysicalPressure(5)
                        // in the new stage, and a null reference LiveLoad gives new
                        // PhysicalPressure().
                        SlabStageDependentData slabStageDependentDataReferenceStage = designSection.StageSlabDependentDataDictionary[(structuralElement as Slab)][referenceStage];
                        SlabStageDependentData slabStageDependentData = designSection.StageSlabDependentDataDictionary[(structuralElement as Slab)][stage];
                        slabStageDependentData.Active = slabStageDependentDataReferenceStage.Active;
                        // Each slab quantity is rebuilt from its value, so edits in the new stage
                        // do not touch the reference stage's objects. A missing (null) quantity
                        // becomes an empty one rather than staying null.
                        slabStageDependentData.LiveLoad = slabStageDependentDataReferenceStage.LiveLoad != null ? new PhysicalPressure(slabStageDependentDataReferenceStage.LiveLoad.Value) : new PhysicalPressure();
                        slabStageDependentData.InelasticStrain = slabStageDependentDataReferenceStage.InelasticStrain != null ? new PhysicalPure(slabStageDependentDataReferenceStage.InelasticStrain.Value) : new PhysicalPure();
                        slabStageDependentData.X1 = slabStageDependentDataReferenceStage.X1 != null ? new PhysicalPure(slabStageDependentDataReferenceStage.X1.Value) : new PhysicalPure();
                        slabStageDependentData.X2 = slabStageDependentDataReferenceStage.X2 != null ? new PhysicalPure(slabStageDependentDataReferenceStage.X2.Value) : new PhysicalPure();
                        slabStageDependentData.Q1 = slabStageDependentDataReferenceStage.Q1 != null ? new PhysicalPressure(slabStageDependentDataReferenceStage.Q1.Value) : new PhysicalPressure();
                        slabStageDependentData.Q2 = slabStageDependentDataReferenceStage.Q2 != null ? new PhysicalPressure(slabStageDependentDataReferenceStage.Q2.Value) : new PhysicalPressure();
                    }
                    else if (structuralElement is FixedSupport)
                    {
                        FixedSupportStageDependentData fixedSupportStageDependentDataReferenceStage = designSection.StageFixedSupportDependentDataDictionary[(structuralElement as FixedSupport)][referenceStage];
                        // Fixed supports copy the flag only, with no other per-stage values
                        // carried over.
                        designSection.StageFixedSupportDependentDataDictionary[(structuralElement as FixedSupport)][stage].Active = fixedSupportStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is SlipRestraint)
                    {
                        SlipRestraintStageDependentData slipRestraintStageDependentDataReferenceStage = designSection.StageSlipRestraintDependentDataDictionary[(structuralElement as SlipRestraint)][referenceStage];
                        designSection.StageSlipRestraintDependentDataDictionary[(structuralElement as SlipRestraint)][stage].Active = slipRestraintStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Spring)
                    {
                        SpringStageDependentData springStageDependentDataReferenceStage = designSection.StageSpringDependentDataDictionary[(structuralElement as Spring)][referenceStage];
                        designSection.StageSpringDependentDataDictionary[(structuralElement as Spring)][stage].Active = springStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is AnnularRing)
                    {
                        AnnularRingStageDependentData AnnularRingStageDependentDataReferenceStage = designSection.StageAnnularRingDependentDataDictionary[(structuralElement as AnnularRing)][referenceStage];
                        designSection.StageAnnularRingDependentDataDictionary[(structuralElement as AnnularRing)][stage].Active = AnnularRingStageDependentDataReferenceStage.Active;
                    }
                    else if (structuralElement is Waler)
                    {
                        // A waler with no entry for the reference stage makes the lookup throw.
                        // The user is shown an error naming the waler and the reference stage, and
                        // the exception is rethrown, so the remaining steps of
                        // CreateNewStageActivation do not run.
                        try
                        {
                            // Only walers listed as elements are copied here. A waler known only
                            // through its owner keeps the default entry from the first pass.
                            WalerStageDependentData walerStageDependentDataReferenceStage = designSection.StageWalerDependentDataDictionary[(structuralElement as Waler)][referenceStage];
                            designSection.StageWalerDependentDataDictionary[(structuralElement as Waler)][stage].Active = walerStageDependentDataReferenceStage.Active;
                        }
                        catch (Exception)
                        {
                            // The localized template carries the WALERID and STAGEID placeholders,
                            // which are filled with the element name and the stage name.
                            string message = ActionRes.AddStageWalerError.Replace("WALERID", structuralElement.Name).Replace("STAGEID", referenceStage.Name);
                            // Both texts come from the localized ActionRes resources, so the
                            // dialog follows the UI language.
                            string title = ActionRes.AddStageError;
                            // MessageBox.Show blocks until the user closes the dialog, so the
                            // exception is thrown only after the message has been acknowledged.
                            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
                            // The new Exception carries no message. Entries already added for the
                            // new stage during this call stay in the dictionaries.
                            throw new Exception();
                        }
                    }
                }
            }
        }

        //PRESCRIBEDCONDITION
        private void CreateNewStageActivationForPrescribedCondition(Stage stage, Stage referenceStage)
        {
            // Same two-pass shape as the other per-type steps: create an entry for every
            // condition, then copy from the reference.
            DesignSection designSection = stage.Parent;
            foreach (var prescribedCondition in designSection.PrescribeConditionList)
            {
                if (!designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
                {
                    designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribedCondition, new Dictionary<Stage, PrescribedConditionStageDependentData>());
                }
                // Add throws if the condition already has an entry for this stage, so the stage
                // must be new to every condition.
                designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].Add(stage, new PrescribedConditionStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var prescribedCondition in designSection.PrescribeConditionList)
                {
                    // A condition with no entry for referenceStage makes this indexer throw, which
                    // ends CreateNewStageActivation before its later steps.
                    PrescribedConditionStageDependentData prescribedConditionStageDependentDataReferenceStage = designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition][referenceStage];
                    // Only Active is copied into the new stage's default entry.
                    designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition][stage].Active = prescribedConditionStageDependentDataReferenceStage.Active;
                }
            }
        }

        //SURFACESURCHARGE
        private void CreateNewStageActivationForSurfaceSurcharge(Stage stage, Stage referenceStage)
        {
            // Every surface surcharge in the list gets a fresh entry for the new stage before any
            // copying.
            DesignSection designSection = stage.Parent;
            foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                if (!designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
                {
                    designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, new Dictionary<Stage, SurfaceSurchargeStageDependentData>());
                }
                // Add throws on a stage the surcharge already knows, which the caller rules out by
                // passing a new stage.
                designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].Add(stage, new SurfaceSurchargeStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
                {
                    // The reference entry must exist for each listed surcharge, or the indexer
                    // throws.
                    SurfaceSurchargeStageDependentData surfaceSurchargeStageDependentDataReferenceStage = designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][referenceStage];
                    SurfaceSurchargeStageDependentData surfaceSurchargeStageDependentData = designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage];
                    surfaceSurchargeStageDependentData.Active = surfaceSurchargeStageDependentDataReferenceStage.Active;
                    // For surface surcharges, the multiplier is inherited along with the active
                    // flag. Surface line loads below inherit only the flag.
                    surfaceSurchargeStageDependentData.Multiplier = surfaceSurchargeStageDependentDataReferenceStage.Multiplier;
                }
            }
        }

        //SURFACELINELOAD
        private void CreateNewStageActivationForSurfaceLineLoad(Stage stage, Stage referenceStage)
        {
            // Every surface line load gets a default entry for the new stage, and then only Active
            // is copied from the reference.
            DesignSection designSection = stage.Parent;
            foreach (var surfaceLineLoad in designSection.SurfaceLineLoadList)
            {
                if (!designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
                {
                    designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
                }
                // A line load with no map gets one here, so the indexer in the second loop finds
                // the new stage.
                designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].Add(stage, new SurfaceLineLoadStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var surfaceLineLoad in designSection.SurfaceLineLoadList)
                {
                    SurfaceLineLoadStageDependentData surfaceLineLoadStageDependentDataReferenceStage = designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][referenceStage];
                    // Any multiplier field stays at the new entry's default because only Active is
                    // assigned.
                    designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][stage].Active = surfaceLineLoadStageDependentDataReferenceStage.Active;
                }
            }
        }

        //WALLSURCHARGE
        private void CreateNewStageActivationForWallSurcharge(Stage stage, Stage referenceStage)
        {
            // Every wall surcharge in WallSurchargeList gets a default entry before the copy.
            DesignSection designSection = stage.Parent;
            foreach (var wallSurcharge in designSection.WallSurchargeList)
            {
                if (!designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
                {
                    designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge, new Dictionary<Stage, WallSurchargeStageDependentData>());
                }
                // Add throws if the surcharge already has this stage, so a stage cannot be set up
                // twice.
                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].Add(stage, new WallSurchargeStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var wallSurcharge in designSection.WallSurchargeList)
                {
                    WallSurchargeStageDependentData wallSurchargeStageDependentDataReferenceStage = designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][referenceStage];
                    // The new stage's entry is taken after the first loop has added it, so this
                    // lookup cannot miss.
                    WallSurchargeStageDependentData wallSurchargeStageDependentData = designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage];
                    wallSurchargeStageDependentData.Active = wallSurchargeStageDependentDataReferenceStage.Active;
                    // Wall surcharges and wall line loads inherit both the active flag and the
                    // multiplier from the reference stage.
                    wallSurchargeStageDependentData.Multiplier = wallSurchargeStageDependentDataReferenceStage.Multiplier;
                }
            }
        }

        //WALLLINELOAD
        private void CreateNewStageActivationForWallLineLoad(Stage stage, Stage referenceStage)
        {
            // Wall line loads follow the same two-pass pattern as wall surcharges.
            DesignSection designSection = stage.Parent;
            foreach (var wallLineLoad in designSection.WallLineLoadList)
            {
                if (!designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
                {
                    designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, new Dictionary<Stage, WallLineLoadStageDependentData>());
                }
                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].Add(stage, new WallLineLoadStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var wallLineLoad in designSection.WallLineLoadList)
                {
                    WallLineLoadStageDependentData wallLineLoadStageDependentDataReferenceStage = designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][referenceStage];
                    WallLineLoadStageDependentData wallLineLoadStageDependentData = designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage];
                    wallLineLoadStageDependentData.Active = wallLineLoadStageDependentDataReferenceStage.Active;
                    // Example: a reference multiplier of 1.5 makes the new stage's multiplier the
                    // reference's Multiplier object, whose value is 1.5.
                    wallLineLoadStageDependentData.Multiplier = wallLineLoadStageDependentDataReferenceStage.Multiplier;
                }
            }
        }

        //FOOTING3D
        private void CreateNewStageActivationForFooting3D(Stage stage, Stage referenceStage)
        {
            // Every footing in Footing3DList gets a default entry for the new stage, and then its
            // Active flag is copied.
            DesignSection designSection = stage.Parent;
            foreach (var footing3D in designSection.Footing3DList)
            {
                if (!designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
                {
                    designSection.StageFooting3DDependentDataDictionary.Add(footing3D, new Dictionary<Stage, Footing3DStageDependentData>());
                }
                // Add throws if the footing already has this stage, so repeated calls for the same
                // stage fail here.
                designSection.StageFooting3DDependentDataDictionary[footing3D].Add(stage, new Footing3DStageDependentData());
            }
            if (referenceStage != null)
            {
                foreach (var footing3D in designSection.Footing3DList)
                {
                    Footing3DStageDependentData footing3DStageDependentDataReferenceStage = designSection.StageFooting3DDependentDataDictionary[footing3D][referenceStage];
                    // Only Active is inherited from the reference footing entry.
                    designSection.StageFooting3DDependentDataDictionary[footing3D][stage].Active = footing3DStageDependentDataReferenceStage.Active;
                }
            }
        }

        /// <summary>
        /// Gives each soil layer, left and right, slope-angle data for the stage. The values are
        /// taken from a neighbouring stage's data for that layer rather than from the shared
        /// reference stage. The method returns without changes if the stage is not in StageList.
        /// </summary>
        public void CreateNewStageActivationForSlopeAngle(Stage stage)
        {
            // This method is public and can be called on its own, so it finds its source stage
            // itself instead of taking one.
            DesignSection designSection = stage.Parent;
            // StageList[stageIndex] below is this same stage, since the index comes from IndexOf.
            int stageIndex = designSection.StageList.IndexOf(stage);

            //Verifica se l'indice dello stage è valido
            if (stageIndex != -1)
            {
                // Verifica se ci sono layer di analisi del terreno a sinistra
                if (designSection.AnalysisStratigraphy?.LeftWallAnalysisLayers != null)
                {
                    // The set of layers comes from the section's analysis stratigraphy, not from
                    // the dictionary's keys.
                    foreach (AnalysisSoilLayer soilLayer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        //Dizionario vuoto nuova analisi
                        if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(soilLayer))
                        {
                            // A layer with no slope map yet gets one containing only this stage,
                            // and other stages are not filled in for it.
                            designSection.StageSlopeAngleStageDependentData.Add(soilLayer, new Dictionary<Stage, SlopeStageDependentData>());
                            // Default slope data only, and nothing is copied for a layer seen for
                            // the first time.
                            designSection.StageSlopeAngleStageDependentData[soilLayer].Add(stage, new SlopeStageDependentData());
                        }
                        else
                        {
                            //Analisi esiste già

                            int outIndex = -1;



                            //Analisi ereditata indice minore
                            if (stageIndex > 0 && !designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(designSection.StageList[stageIndex]) && designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(designSection.StageList[stageIndex - 1]))
                            {
                                //dati dello stage precendente
                                outIndex = stageIndex - 1;
                            }
                            else if (!designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(stage))
                            {
                                //dati dello stage successivo
                                outIndex = stageIndex + 1;
                            }

                            // The source is the previous stage when it has data for the layer;
                            // otherwise it is the next stage. A layer that already has data for
                            // the stage gets -1, and nothing is done. Example: [A, N, B] with A
                            // known copies A, and [N, A] copies A.
                            if (outIndex != -1)
                            {
                                // Each angle is copied by value into a new object, so the new
                                // stage's angles are independent of the source stage's. A null
                                // angle value becomes an empty angle, and the Modified flag is
                                // carried over unchanged.
                                SlopeStageDependentData referenceSlopeStageDependentData = new SlopeStageDependentData();
                                // Each of the eight angle groups is copied only when the source
                                // group exists. Otherwise that group stays as it is in the fresh
                                // SlopeStageDependentData.
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill != null)
                                {
                                    // BetaAngle?.Value != null checks both a null angle object and
                                    // a null number, and only then is the underlying number read.
                                    // Example: a source angle of 30 gives new PhysicalAngle(30).
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.Modified;
                                }
                                // The uphill left-wall group is copied by the same rule as the
                                // downhill one.
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.Modified;
                                }
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.Modified;
                                }
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.Modified;
                                }
                                // The Kp groups follow the four Ka groups with the same null
                                // checks and value copies.
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.Modified;
                                }
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.Modified;
                                }
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.Modified;
                                }
                                if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill != null)
                                {
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.BetaAngle?.Value != null
                                        ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.BetaAngle.Value.Value)
                                        : new PhysicalAngle();
                                    referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.Modified;
                                }
                                // The entry is added only here, after all eight Ka/Kp, left/right,
                                // uphill/downhill groups have been filled from the source stage.
                                designSection.StageSlopeAngleStageDependentData[soilLayer].Add(stage, referenceSlopeStageDependentData);

                            }
                        }
                    }
                    // Right-wall layers are handled the same way as left-wall layers, with the
                    // same previous-then-next source rule.
                    if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                    {
                        // The right-wall loop sits inside the left-layer null check, so it runs
                        // only when AnalysisStratigraphy and its left layer list are both
                        // non-null.
                        foreach (AnalysisSoilLayer soilLayer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                        {
                            // A right-wall layer that has no slope map gets one holding only this
                            // stage with default data.
                            if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(soilLayer))
                            {
                                designSection.StageSlopeAngleStageDependentData.Add(soilLayer, new Dictionary<Stage, SlopeStageDependentData>());
                                designSection.StageSlopeAngleStageDependentData[soilLayer].Add(stage, new SlopeStageDependentData());
                            }
                            else
                            {
                                int outIndex = -1;

                                //i - 1 >= 0 
                                if (stageIndex > 0 && !designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(designSection.StageList[stageIndex]) && designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(designSection.StageList[stageIndex - 1]))
                                {
                                    //dati dello stage precendente
                                    outIndex = stageIndex - 1;
                                }
                                else if (!designSection.StageSlopeAngleStageDependentData[soilLayer].ContainsKey(stage))
                                {
                                    //dati dello stage successivo
                                    outIndex = stageIndex + 1;
                                }

                                // The previous-then-next choice and the -1 skip work as for
                                // left-wall layers.
                                if (outIndex != -1)
                                {
                                    SlopeStageDependentData referenceSlopeStageDependentData = new SlopeStageDependentData();
                                    // The eight groups are read from the source stage's entry for
                                    // this right-wall layer.
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallDownhill.Modified;

                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataLeftWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataLeftWallUphill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallDownhill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKaDataRightWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKaDataRightWallUphill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallDownhill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataLeftWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataLeftWallUphill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallDownhill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallDownhill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallDownhill.Modified;
                                    }
                                    if (designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill != null)
                                    {
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallUphill.BetaAngle = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.BetaAngle?.Value != null
                                            ? new PhysicalAngle(designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.BetaAngle.Value.Value)
                                            : new PhysicalAngle();
                                        referenceSlopeStageDependentData.SlopeAngleForKpDataRightWallUphill.Modified = designSection.StageSlopeAngleStageDependentData[soilLayer][designSection.StageList[outIndex]].SlopeAngleForKpDataRightWallUphill.Modified;
                                    }
                                    // outIndex is set only when the layer has no entry for the
                                    // stage, so this Add does not meet a duplicate key.
                                    designSection.StageSlopeAngleStageDependentData[soilLayer].Add(stage, referenceSlopeStageDependentData);
                                }
                            }
                        }
                    }
                }

            }
        }

        //ANALYSISPROPERTY
        private void CreateNewStageActivationAnalysisProperty(Stage stage, Stage referenceStage)
        {
            // Analysis settings are inherited only from the immediately preceding stage, never
            // from the stage after it. The first stage, or a stage whose predecessor has no entry,
            // gets defaults.
            DesignSection designSection = stage.Parent;
            // IndexOf gives -1 for a stage not in StageList, and then no analysis properties are
            // added.
            int stageIndex = designSection.StageList.IndexOf(stage);
            //Verifica se l'indice dello stage è valido
            if (stageIndex != -1)
            {
                // Example: StageList [S1, N] where S1 has properties, so N copies from S1.
                if (stageIndex > 0 && designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(designSection.StageList[stageIndex - 1]))
                {
                    // Reads the predecessor's entry once. The delta-phi copies below read the same
                    // entry again through the dictionary.
                    AnalysisPropertyStageDependentData previousStageAnalysisProperty = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[designSection.StageList[stageIndex - 1]];
                    Zcut zcut = new Zcut();
                    // The Zcut is carried over only when it was active and had a quota value.
                    // Otherwise the new stage gets an inactive Zcut.
                    if (previousStageAnalysisProperty.Zcut != null && previousStageAnalysisProperty.Zcut.Active)
                    {
                        if (previousStageAnalysisProperty.Zcut.Quota != null && previousStageAnalysisProperty.Zcut.Quota.Value != null)
                        {
                            zcut.Active = true;
                            // Example: a previous active Zcut with quota 3.5 gives an active Zcut
                            // holding new PhysicalLength(3.5).
                            zcut.Quota = new PhysicalLength(previousStageAnalysisProperty.Zcut.Quota.Value.Value);
                        }
                    }
                    // Each delta-phi value stays an empty PhysicalPure unless the previous stage
                    // has a value. A present value is rebuilt from its number, so the two stages
                    // do not share the object.
                    PhysicalPure deltaPhiLeftDrive = new PhysicalPure(), deltaPhiLeftResist = new PhysicalPure(), deltaPhiRightDrive = new PhysicalPure(), deltaPhiRightResist = new PhysicalPure();
                    // Both the object and its value must be non-null. Otherwise the empty
                    // PhysicalPure created above is kept.
                    if (previousStageAnalysisProperty.DeltaPhiLeftDrive != null)
                    {
                        if (previousStageAnalysisProperty.DeltaPhiLeftDrive.Value != null)
                        {
                            // Re-reads through the dictionary rather than through
                            // previousStageAnalysisProperty, but both point at the same entry.
                            deltaPhiLeftDrive = new PhysicalPure(designSection.AnalysisProperty.StageAnalysisPropertyDependentData[designSection.StageList[stageIndex - 1]].DeltaPhiLeftDrive.Value.Value);
                        }
                    }
                    if (previousStageAnalysisProperty.DeltaPhiLeftResist != null)
                    {
                        if (previousStageAnalysisProperty.DeltaPhiLeftResist.Value != null)
                        {
                            deltaPhiLeftResist = new PhysicalPure(designSection.AnalysisProperty.StageAnalysisPropertyDependentData[designSection.StageList[stageIndex - 1]].DeltaPhiLeftResist.Value.Value);
                        }
                    }
                    if (previousStageAnalysisProperty.DeltaPhiRightDrive != null)
                    {
                        if (previousStageAnalysisProperty.DeltaPhiRightDrive.Value != null)
                        {
                            deltaPhiRightDrive = new PhysicalPure(designSection.AnalysisProperty.StageAnalysisPropertyDependentData[designSection.StageList[stageIndex - 1]].DeltaPhiRightDrive.Value.Value);
                        }
                    }
                    if (previousStageAnalysisProperty.DeltaPhiRightResist != null)
                    {
                        if (previousStageAnalysisProperty.DeltaPhiRightResist.Value != null)
                        {
                            deltaPhiRightResist = new PhysicalPure(designSection.AnalysisProperty.StageAnalysisPropertyDependentData[designSection.StageList[stageIndex - 1]].DeltaPhiRightResist.Value.Value);
                        }
                    }
                    // Add throws if the stage already has analysis properties, so this step relies
                    // on the stage being new.
                    designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Add(stage, new AnalysisPropertyStageDependentData()
                    {
                        Zcut = zcut,
                        DeltaPhiLeftDrive = deltaPhiLeftDrive,
                        DeltaPhiRightDrive = deltaPhiRightDrive,
                        DeltaPhiLeftResist = deltaPhiLeftResist,
                        DeltaPhiRightResist = deltaPhiRightResist,
                    });
                }
                else
                {
                    // The default entry is added through Add as well, so a stage that already has
                    // analysis properties makes this throw.
                    designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Add(stage, new AnalysisPropertyStageDependentData());
                }
            }
        }


        /// <summary>
        /// Dispatches to the overload for the element's concrete type. A type not listed here
        /// returns false.
        /// </summary>
        public bool IsBaseStructuralElementActiveInStage(BaseStructuralElement structuralElement, Stage stage)
        {
            // Each branch casts with 'as' after an 'is' test, so the specific overload always
            // receives a non-null argument.
            if (structuralElement is TieBack)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as TieBack, stage);
            }
            else if (structuralElement is Strut)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as Strut, stage);
            }
            else if (structuralElement is Slab)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as Slab, stage);
            }
            else if (structuralElement is FixedSupport)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as FixedSupport, stage);
            }
            else if (structuralElement is Spring)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as Spring, stage);
            }
            else if (structuralElement is AnnularRing)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as AnnularRing, stage);
            }
            else if (structuralElement is Waler)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as Waler, stage);
            }
            else if (structuralElement is Raker)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as Raker, stage);
            }
            else if (structuralElement is WallElement)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as WallElement, stage);
            }
            else if (structuralElement is CombinedWallElement)
            {
                return IsSpecificStructuralElementActiveInStage(structuralElement as CombinedWallElement, stage);
            }
            // A null element also ends here, because 'is' is false for null.
            return false;
        }

        //WallLineLoad
        public bool IsWallLineLoadActiveInStage(WallLineLoad wallLineLoad, Stage stage)
        {
            // Returns false, rather than throwing, when the load has no data at all or no entry
            // for this stage.
            return stage.Parent.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad) && stage.Parent.StageWallLineLoadDependentDataDictionary[wallLineLoad].ContainsKey(stage) && stage.Parent.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Active;

        }

        //WallSurcharge
        public bool IsWallSurchargeActiveInStage(WallSurcharge wallSurcharge, Stage stage)
        {
            // Short-circuit && keeps the indexers from running unless both keys exist, so this
            // never throws KeyNotFoundException.
            return stage.Parent.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge) && stage.Parent.StageWallSurchargeDependentDataDictionary[wallSurcharge].ContainsKey(stage) && stage.Parent.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Active;
        }

        //SurfaceLineLoad
        public bool IsSurfaceLineLoadActiveInStage(SurfaceLineLoad surfaceLineLoad, Stage stage)
        {
            // stage.Parent picks the section that is read, so the load is found only if it belongs
            // to the stage's own section.
            return stage.Parent.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad) && stage.Parent.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].ContainsKey(stage) && stage.Parent.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][stage].Active;
        }

        //SurfaceSurcharge
        public bool IsSurfaceSurchargeActiveInStage(SurfaceSurcharge surfaceSurcharge, Stage stage)
        {
            // Surface surcharges use the same three-step check: element known, stage known, flag
            // set.
            return stage.Parent.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge) && stage.Parent.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].ContainsKey(stage) && stage.Parent.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage].Active;
        }

        /// <summary>
        /// Like the load checks, each element check treats a missing element or stage entry as
        /// inactive.
        /// </summary>
        private bool IsSpecificStructuralElementActiveInStage(TieBack tieback, Stage stage)
        {
            // The dispatcher routes tiebacks here. An entry created by deactivation reads as
            // false.
            return stage.Parent.StageTieBackDependentDataDictionary.ContainsKey(tieback) && stage.Parent.StageTieBackDependentDataDictionary[tieback].ContainsKey(stage) && stage.Parent.StageTieBackDependentDataDictionary[tieback][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Geogrid geogrid, Stage stage)
        {
            // Resolved by argument type at compile time. The geogrid's own dictionary is
            // consulted.
            return stage.Parent.StageGeogridDependentDataDictionary.ContainsKey(geogrid) && stage.Parent.StageGeogridDependentDataDictionary[geogrid].ContainsKey(stage) && stage.Parent.StageGeogridDependentDataDictionary[geogrid][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Geopile geopile, Stage stage)
        {
            return stage.Parent.StageGeopileDependentDataDictionary.ContainsKey(geopile) && stage.Parent.StageGeopileDependentDataDictionary[geopile].ContainsKey(stage) && stage.Parent.StageGeopileDependentDataDictionary[geopile][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Strut strut, Stage stage)
        {
            // A strut is checked on its own entry, and its walers' entries play no part.
            return stage.Parent.StageStrutDependentDataDictionary.ContainsKey(strut) && stage.Parent.StageStrutDependentDataDictionary[strut].ContainsKey(stage) && stage.Parent.StageStrutDependentDataDictionary[strut][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Slab slab, Stage stage)
        {
            return stage.Parent.StageSlabDependentDataDictionary.ContainsKey(slab) && stage.Parent.StageSlabDependentDataDictionary[slab].ContainsKey(stage) && stage.Parent.StageSlabDependentDataDictionary[slab][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(WallElement wallElement, Stage stage)
        {
            // Unlike GetActiveWallElementsByStage, visibility is not considered here.
            return stage.Parent.StageWallElementDependentDataDictionary.ContainsKey(wallElement) && stage.Parent.StageWallElementDependentDataDictionary[wallElement].ContainsKey(stage) && stage.Parent.StageWallElementDependentDataDictionary[wallElement][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(CombinedWallElement cWallElement, Stage stage)
        {
            // Combined wall elements are checked in their own dictionary, not the wall-element
            // one.
            return stage.Parent.StageCombinedWallElementDependentDataDictionary.ContainsKey(cWallElement) && stage.Parent.StageCombinedWallElementDependentDataDictionary[cWallElement].ContainsKey(stage) && stage.Parent.StageCombinedWallElementDependentDataDictionary[cWallElement][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Raker raker, Stage stage)
        {
            return stage.Parent.StageRakerDependentDataDictionary.ContainsKey(raker) && stage.Parent.StageRakerDependentDataDictionary[raker].ContainsKey(stage) && stage.Parent.StageRakerDependentDataDictionary[raker][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(Spring spring, Stage stage)
        {
            return stage.Parent.StageSpringDependentDataDictionary.ContainsKey(spring) && stage.Parent.StageSpringDependentDataDictionary[spring].ContainsKey(stage) && stage.Parent.StageSpringDependentDataDictionary[spring][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(AnnularRing annularRing, Stage stage)
        {
            return stage.Parent.StageAnnularRingDependentDataDictionary.ContainsKey(annularRing) && stage.Parent.StageAnnularRingDependentDataDictionary[annularRing].ContainsKey(stage) && stage.Parent.StageAnnularRingDependentDataDictionary[annularRing][stage].Active;
        }
        private bool IsSpecificStructuralElementActiveInStage(FixedSupport fixedSupport, Stage stage)
        {
            return stage.Parent.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport) && stage.Parent.StageFixedSupportDependentDataDictionary[fixedSupport].ContainsKey(stage) && stage.Parent.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active;
        }
        /// <summary>
        /// Walers reached through an owner also have entries in this dictionary, so the check works
        /// for them too.
        /// </summary>
        private bool IsSpecificStructuralElementActiveInStage(Waler waler, Stage stage)
        {
            // Returns false for a waler without an entry for the stage, such as one that was never
            // set up for that stage.
            return stage.Parent.StageWalerDependentDataDictionary.ContainsKey(waler) && stage.Parent.StageWalerDependentDataDictionary[waler].ContainsKey(stage) && stage.Parent.StageWalerDependentDataDictionary[waler][stage].Active;
        }

    }
}
