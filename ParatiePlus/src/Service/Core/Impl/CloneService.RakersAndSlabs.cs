/*
 * Copies rakers, slabs and fixed supports, along with their per-stage data, into new objects with
 * fresh GUIDs. Each single-element clone method records its original-to-copy pair in rakerMapping,
 * slabMapping or fixedSupportMapping. It also reads wallMapping (and walerMapping for rakers) so
 * the copy points at walls and walers that were already cloned. The dependent-data methods then
 * use those element mappings, plus a stage mapping passed in by the caller, to rebuild the
 * per-stage dictionaries under the cloned keys. Elements must therefore be cloned before their
 * dependent data, or their entries are lost. The TO variants skip all mappings: they keep the
 * original keys and copy only the per-stage values.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Text;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Rebuilds raker stage data for a cloned model. A raker missing from rakerMapping is
        /// dropped with all its stages. A stage missing from stagesMapping is dropped only from
        /// that raker's inner dictionary, so a mapped raker with no mapped stages gets an empty
        /// inner dictionary. Example: {R1:{S1,S2}}, with R1→R1' and only S1→S1' mapped, becomes
        /// {R1':{S1':copy of S1 data}}.
        /// </summary>
        public Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> CloneRakerDependentData(Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> result = new Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>>();

            foreach(var item in dependentData)
            {
                if (rakerMapping.ContainsKey(item.Key))
                {
                    Raker rakerKey = rakerMapping[item.Key];
                    // Add throws if two source rakers map to the same cloned raker.
                    result.Add(rakerKey, new Dictionary<Stage, RakerStageDependentData>());
                    foreach (var dep in item.Value) 
                    {
                        Stage stageKey = dep.Key;
                        if(stagesMapping.ContainsKey(stageKey))
                        {
                            Stage newStage = stagesMapping[stageKey];
                            result[rakerKey].Add(newStage, CloneRakerStageDependentData(dep.Value));
                        }
                        
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Keeps every raker and stage, using the original objects as keys. Only the
        /// RakerStageDependentData values are cloned, so no mapping is read and nothing is filtered
        /// out.
        /// </summary>
        public Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> CloneRakerDependentDataTO(Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> dependentData)
        {
            Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> result = new Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>>();

            foreach (var item in dependentData)
            {
                result.Add(item.Key, new Dictionary<Stage, RakerStageDependentData>());
                foreach (var dep in item.Value)
                {
                    Stage stageKey = dep.Key;
                    result[item.Key].Add(stageKey, CloneRakerStageDependentData(dep.Value));
                }
            }

            return result;
        }
        /// <summary>
        /// The copy gets a new GUID, so it is a distinct element rather than an alias of the
        /// source. A null Angle, Length, Z or PreStress becomes zero in the copy.
        /// </summary>
        public Raker CloneRaker(Raker raker)
        {
            Raker result = new Raker(GuidGenerator.GenerateNewGuid());


            result.Angle = raker.Angle != null ? new PhysicalAngle(raker.Angle.Value) : new PhysicalAngle(0);
            result.HasWaler = raker.HasWaler;
            result.IsConnectedToSlaveNode = raker.IsConnectedToSlaveNode;
            result.Length = raker.Length != null ? new PhysicalLength(raker.Length.Value) : new PhysicalLength(0);
            result.Name = raker.Name;
            result.Section = raker.Section;
            result.Z = raker.Z != null ? new PhysicalLength(raker.Z.Value) : new PhysicalLength(0);
            // A null spacing defaults to one unit of length in M_KN_S_K, converted into the
            // current project's unit system. This makes the default depend on the project returned
            // by ServiceLocator at clone time.
            result.HorizontalSpacing = raker.HorizontalSpacing != null ? new PhysicalLength(raker.HorizontalSpacing.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            result.PreStress = raker.PreStress != null ? new PhysicalForce(raker.PreStress.Value) : new PhysicalForce(0);

            // The raker is registered before its waler is resolved. Cloning the same raker again
            // overwrites the entry, so CloneRakerDependentData keys on the most recent copy.
            if (!rakerMapping.ContainsKey(raker))
            {
                rakerMapping.Add(raker, result);
            }
            else
            {
                rakerMapping[raker] = result;
            }

            if (raker.Waler == null)
            {
                result.Waler = null;
            }
            else
            {
                // Reusing a copy already in walerMapping lets rakers that share a waler keep
                // sharing one cloned waler instead of each getting its own.
                if (walerMapping.ContainsKey(raker.Waler))
                {
                    result.Waler = walerMapping[raker.Waler];
                }
                else
                {
                    // The waler is cloned only when no copy of it is in walerMapping yet.
                    result.Waler = CloneWaler(raker.Waler);
                }
            }
            // If the source wall has no clone yet, Wall is not assigned on the copy. Walls
            // therefore need to be cloned before rakers.
            if (wallMapping.ContainsKey(raker.Wall))
            {
                result.Wall = wallMapping[raker.Wall];
            }


            return result;
        }
        /// <summary>
        /// Same filtering as CloneRakerDependentData, but keyed through slabMapping. Slabs that
        /// were not cloned, and stages missing from stagesMapping, are left out of the result.
        /// </summary>
        public Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> CloneSlabDependentData(Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> result = new Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>>();

            foreach (var item in dependentData)
            {
                if (slabMapping.ContainsKey(item.Key))
                {
                    Slab slabKey = slabMapping[item.Key];
                    // Add throws if two source slabs resolve to the same cloned slab.
                    result.Add(slabKey, new Dictionary<Stage, SlabStageDependentData>());
                    foreach (var dep in item.Value)
                    {
                        Stage stageKey = dep.Key;
                        if (stagesMapping.ContainsKey(stageKey))
                        {
                            Stage newStage = stagesMapping[stageKey];
                            result[slabKey].Add(newStage, CloneSlabStageDependentData(dep.Value));
                        }

                    }
                }

        
            }

            return result;
        }
        /// <summary>
        /// Keeps the original Slab and Stage keys and clones only the per-stage values; every entry
        /// is kept.
        /// </summary>
        public Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> CloneSlabDependentDataTO(Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> dependentData)
        {
            Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> result = new Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>>();

            foreach (var item in dependentData)
            {
                result.Add(item.Key, new Dictionary<Stage, SlabStageDependentData>());
                foreach (var dep in item.Value)
                {
                    Stage stageKey = dep.Key;
                    result[item.Key].Add(stageKey, CloneSlabStageDependentData(dep.Value));
                }
            }

            return result;
        }
        /// <summary>
        /// Creates a slab copy with a fresh GUID. A null Angle, Z,
        /// EndMomentConnectionEffectivePercent, WinklerConstant or PreStress becomes zero.
        /// </summary>
        public Slab CloneSlab(Slab slab)
        {
            Slab result = new Slab(GuidGenerator.GenerateNewGuid());

            result.Angle = slab.Angle != null ? new PhysicalAngle(slab.Angle.Value) : new PhysicalAngle(0);
            result.IsConnectedToSlaveNode = slab.IsConnectedToSlaveNode;
            result.Name = slab.Name;
            result.Section = slab.Section;
            result.Z = slab.Z != null ? new PhysicalLength(slab.Z.Value) : new PhysicalLength(0);
            result.EndMomentConnectionEffectivePercent = slab.EndMomentConnectionEffectivePercent != null ? new PhysicalPure(slab.EndMomentConnectionEffectivePercent.Value) : new PhysicalPure(0);
            result.WinklerConstant = slab.WinklerConstant != null ? new PhysicalUnitWeight(slab.WinklerConstant.Value) : new PhysicalUnitWeight(0);
            result.WinklerConstant = slab.WinklerConstant != null ? new PhysicalUnitWeight(slab.WinklerConstant.Value) : new PhysicalUnitWeight(0);
            result.WinklerConstant = slab.WinklerConstant != null ? new PhysicalUnitWeight(slab.WinklerConstant.Value) : new PhysicalUnitWeight(0);
            // A null spacing gets the same default as for rakers: one length unit in M_KN_S_K,
            // converted to the project unit system.
            result.HorizontalSpacing = slab.HorizontalSpacing != null ? new PhysicalLength(slab.HorizontalSpacing.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            result.PreStress = slab.PreStress != null ? new PhysicalForce(slab.PreStress.Value) : new PhysicalForce(0);



            // The first wall is re-pointed only if it has already been cloned; otherwise Wall is
            // not assigned on the copy.
            if (wallMapping.ContainsKey(slab.Wall))
            {
                result.Wall = wallMapping[slab.Wall];
            }
            // A slab without a second wall keeps none. If the second wall exists but has not been
            // cloned, SecondWall is not assigned.
            if(slab.SecondWall == null)
            {
                result.SecondWall = null;
            }
            else if(wallMapping.ContainsKey(slab.SecondWall))
            {
                result.SecondWall = wallMapping[slab.SecondWall];
            }

            // Unlike in CloneRaker, the slab is registered after its wall references are resolved.
            // Re-cloning a slab replaces the earlier copy in slabMapping.
            if (!slabMapping.ContainsKey(slab))
            {
                slabMapping.Add(slab, result);
            }
            else
            {
                slabMapping[slab] = result;
            }

            return result;
        }
        /// <summary>
        /// Rebuilds fixed-support stage data under the cloned supports. A support missing from
        /// fixedSupportMapping is dropped entirely, and an unmapped stage is dropped from its
        /// support's inner dictionary.
        /// </summary>
        public Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> CloneFixedSupportDependentData(Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> result = new Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>>();

            foreach (var item in dependentData)
            {
                if (fixedSupportMapping.ContainsKey(item.Key))
                {
                    FixedSupport fixedSupportKey = fixedSupportMapping[item.Key];
                    // Add throws if two source supports resolve to the same cloned support.
                    result.Add(fixedSupportKey, new Dictionary<Stage, FixedSupportStageDependentData>());
                    foreach (var dep in item.Value)
                    {
                        Stage stageKey = dep.Key;
                        if (stagesMapping.ContainsKey(stageKey))
                        {
                            Stage newStage = stagesMapping[stageKey];
                            result[fixedSupportKey].Add(newStage, CloneFixedSupportStageDependentData(dep.Value));
                        }

                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Copies only the per-stage values and keeps the original FixedSupport and Stage keys, so
        /// every entry survives.
        /// </summary>
        public Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> CloneFixedSupportDependentDataTO(Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> dependentData)
        {
            Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> result = new Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>>();

            foreach (var item in dependentData)
            {
                result.Add(item.Key, new Dictionary<Stage, FixedSupportStageDependentData>());
                foreach (var dep in item.Value)
                {
                    Stage stageKey = dep.Key;
                    result[item.Key].Add(stageKey, CloneFixedSupportStageDependentData(dep.Value));
                }
            }

            return result;
        }
        /// <summary>
        /// Creates a fixed-support copy with a fresh GUID; null Angle, Z and PreStress become zero.
        /// A null spacing defaults to one M_KN_S_K length unit converted to the project units.
        /// </summary>
        public FixedSupport CloneFixedSupport(FixedSupport fixedSupport)
        {
            FixedSupport result = new FixedSupport(GuidGenerator.GenerateNewGuid());

            result.Angle = fixedSupport.Angle != null ? new PhysicalAngle(fixedSupport.Angle.Value) : new PhysicalAngle(0);
            result.IsConnectedToSlaveNode = fixedSupport.IsConnectedToSlaveNode;
            result.Name = fixedSupport.Name;
            result.Z = fixedSupport.Z != null ? new PhysicalLength(fixedSupport.Z.Value) : new PhysicalLength(0);
            result.HorizontalSpacing = fixedSupport.HorizontalSpacing != null ? new PhysicalLength(fixedSupport.HorizontalSpacing.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            result.PreStress = fixedSupport.PreStress != null ? new PhysicalForce(fixedSupport.PreStress.Value) : new PhysicalForce(0);

            // The wall link is set only when the wall is already in wallMapping, so walls need
            // cloning first.
            if (wallMapping.ContainsKey(fixedSupport.Wall))
            {
                result.Wall = wallMapping[fixedSupport.Wall];
            }

            // Registering the copy lets CloneFixedSupportDependentData find it. A repeat clone of
            // the same support overwrites the earlier entry.
            if (!fixedSupportMapping.ContainsKey(fixedSupport))
            {
                fixedSupportMapping.Add(fixedSupport, result);
            }
            else
            {
                fixedSupportMapping[fixedSupport] = result;
            }

            return result;
        }
        #endregion
    }
}
