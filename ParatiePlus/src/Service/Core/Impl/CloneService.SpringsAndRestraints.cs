/*
 * Copies slip restraints, springs and their per-stage data into a cloned model. Each copied object
 * gets a new GUID, and the original-to-copy pair is recorded in the class's mapping dictionaries.
 * The object cloners write slipRestraintMapping and springMapping, and they read wallMapping and
 * walerMapping, so walls should be mapped before restraints and springs are cloned, and objects
 * should be cloned before their stage data. The dependent-data methods then rekey each per-stage
 * dictionary onto the copied objects and the copied stages from stagesMapping, dropping entries
 * that have no copy. The methods ending in TO keep the original keys and copy only the per-stage
 * values.
 */
using System;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using System.Text;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel;
using System.Data.Common;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Builds a two-level dictionary, restraint then stage, for the cloned model. Example: if
        /// restraint R maps to R' and stages S1 and S2 exist but only S1 is in stagesMapping, the
        /// result is {R': {S1': copy of R's S1 data}}. The S2 data and every restraint never passed
        /// to CloneSlipRestraint are silently omitted.
        /// </summary>
        public Dictionary<SlipRestraint, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SlipRestraintStageDependentData>> CloneSlipRestraintDependentData(Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> dependentData,
            System.Collections.Generic.IDictionary<ParatiePlusModel.Model.ModelObject.Stage, ParatiePlusModel.Model.ModelObject.Stage> stagesMapping)
        {
            var retVal = new Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>>();

            foreach (var item in dependentData)
            {
                // Only restraints already cloned by CloneSlipRestraint appear here, so that method
                // must run first for every restraint whose stage data should survive.
                if (slipRestraintMapping.ContainsKey(item.Key))
                { //if not in the new cloned model, ignore it
                    var slipRestraint = slipRestraintMapping[item.Key];
                    // Dictionary.Add throws if two source restraints map to the same copy, so the
                    // mapping is expected to pair each original with a distinct clone.
                    retVal.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());

                    foreach (var innerDictionayItem in item.Value)
                    {
                        var stage = innerDictionayItem.Key;
                        // A stage with no entry in stagesMapping is skipped, which leaves the
                        // copied restraint with an empty inner dictionary when none of its stages
                        // were cloned.
                        if (stagesMapping.ContainsKey(innerDictionayItem.Key))
                        { //if not in the new cloned model, ignore it

                            var newStage = stagesMapping[innerDictionayItem.Key];
                            // The stage data is duplicated instead of shared, so later edits to
                            // the clone's data do not reach the source model.
                            retVal[slipRestraint].Add(newStage, CloneSlipRestraintStageDependentData(innerDictionayItem.Value));
                        }
                    }
                }
            }

            return retVal;
        }


        /// <summary>
        /// Copies the nested dictionaries while keeping the same restraint and stage objects as
        /// keys. Only the per-stage data values are new instances, so the result can be edited
        /// apart from the input but still refers to the original model objects.
        /// </summary>
        public Dictionary<SlipRestraint, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SlipRestraintStageDependentData>> CloneSlipRestraintDependentDataTO(Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> dependentData)
        {
            var retVal = new Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>>();

            foreach (var item in dependentData)
            {
                    retVal.Add(item.Key, new Dictionary<Stage, SlipRestraintStageDependentData>());

                    foreach (var innerDictionayItem in item.Value)
                    {
                        var stage = innerDictionayItem.Key;

                        // Keys come straight from an existing dictionary and are therefore
                        // distinct, so these Add calls cannot collide.
                        retVal[item.Key].Add(stage, CloneSlipRestraintStageDependentData(innerDictionayItem.Value));
                    }
            }

            return retVal;
        }
        


        /// <summary>
        /// Creates a copy with a fresh GUID and registers it so that
        /// CloneSlipRestraintDependentData can later find it from the original.
        /// </summary>
        public SlipRestraint CloneSlipRestraint(SlipRestraint sliprestraint)
        {
            SlipRestraint sliprestraintCloned = new SlipRestraint(GuidGenerator.GenerateNewGuid());
            // Each quantity is rebuilt from its Value, so the clone holds its own instances. A
            // null quantity on the source becomes a zero-valued one, so the clone never carries
            // null here.
            sliprestraintCloned.Angle = sliprestraint.Angle != null ? new PhysicalAngle(sliprestraint.Angle.Value) : new PhysicalAngle(0);
            sliprestraintCloned.Name = sliprestraint.Name;
            sliprestraintCloned.Z = sliprestraint.Z != null ? new PhysicalLength(sliprestraint.Z.Value) : new PhysicalLength(0);
            sliprestraintCloned.PreStress = sliprestraint.PreStress != null ? new PhysicalForce(sliprestraint.PreStress.Value) : new PhysicalForce(0);
            sliprestraintCloned.Stiffness = sliprestraint.Stiffness != null ? new PhysicalPressure(sliprestraint.Stiffness.Value) : new PhysicalPressure(0);
            sliprestraintCloned.HorizontalSpacing = sliprestraint.HorizontalSpacing != null ? new PhysicalLength(sliprestraint.HorizontalSpacing.Value) : new PhysicalLength(0);
            // The wall is linked only when the source wall was already cloned. Otherwise Wall
            // stays as the SlipRestraint constructor left it.
            if (wallMapping.ContainsKey(sliprestraint.Wall))
            {
                sliprestraintCloned.Wall = wallMapping[sliprestraint.Wall];
            }

            // Cloning the same source twice overwrites the entry, so the dependent-data clone
            // links to the most recent copy.
            if (slipRestraintMapping.ContainsKey(sliprestraint) == false)
            {
                slipRestraintMapping.Add(sliprestraint, sliprestraintCloned);
            } else
            {
                slipRestraintMapping[sliprestraint] = sliprestraintCloned;
            }
            return sliprestraintCloned;
        }


        /// <summary>
        /// Same rekeying as the slip-restraint version, driven by springMapping. Springs not cloned
        /// through CloneSpring and stages missing from stagesMapping are dropped.
        /// </summary>
        public Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> CloneSpringDependentData(
            Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> dependentData, 
            IDictionary<Stage, Stage> stagesMapping)
        {
           Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> retVal = new Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>>();

            foreach (var item in dependentData)
            {
                // CloneSpring fills springMapping, so it must run for each spring before this
                // method for that spring's stage data to be kept.
                if (springMapping.ContainsKey(item.Key))
                { //if not in the new cloned model, ignore it
                    var spring = springMapping[item.Key];
                    retVal.Add(spring, new Dictionary<Stage, SpringStageDependentData>());

                    foreach (var innerDictionayItem in item.Value)
                    {
                        var stage = innerDictionayItem.Key;
                        if (stagesMapping.ContainsKey(innerDictionayItem.Key))
                        { //if not in the new cloned model, ignore it

                            var newStage = stagesMapping[innerDictionayItem.Key];
                            retVal[spring].Add(newStage, CloneSpringStageDependentData(innerDictionayItem.Value));
                        }
                    }
                }
            }

            return retVal;
        }


        /// <summary>
        /// Copies the spring stage-data dictionaries but keeps the original spring and stage keys,
        /// cloning only the SpringStageDependentData values.
        /// </summary>
        public Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> CloneSpringDependentDataTO(Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> dependentData)
        {
            Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> retVal = new Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>>();

            foreach (var item in dependentData)
            {
                    retVal.Add(item.Key, new Dictionary<Stage, SpringStageDependentData>());

                    foreach (var innerDictionayItem in item.Value)
                    {
                        var stage = innerDictionayItem.Key;
                        retVal[item.Key].Add(stage, CloneSpringStageDependentData(innerDictionayItem.Value));
                    }
            }

            return retVal;
        }

        /// <summary>
        /// Creates a copy with a new GUID, copies scalar flags and enums directly, and rebuilds
        /// each physical quantity. A null quantity falls back either to zero or to a default
        /// defined in the M_KN_S_K unit system and converted into the current project's units.
        /// </summary>
        public Spring CloneSpring(Spring spring)
        {
            Spring springCloned = new Spring(GuidGenerator.GenerateNewGuid());
            springCloned.Angle = spring.Angle != null ? new PhysicalAngle(spring.Angle.Value) : new PhysicalAngle(0);
            springCloned.HasWaler = spring.HasWaler;
            springCloned.IsConnectedToSlaveNode = spring.IsConnectedToSlaveNode;
            springCloned.IsRigidSupport = spring.IsRigidSupport;
            springCloned.Name = spring.Name;
            // Stiffness, plastic limits, Z and Angle fall back to zero when the source value is
            // null.
            springCloned.RotationalStiffness = spring.RotationalStiffness != null ? new PhysicalRotationStiffness(spring.RotationalStiffness.Value) : new PhysicalRotationStiffness(0);
            springCloned.TranslationalStiffness = spring.TranslationalStiffness != null ? new PhysicalLoad(spring.TranslationalStiffness.Value) : new PhysicalLoad(0);
            springCloned.RotationalPlasticLimit = spring.RotationalPlasticLimit != null ? new PhysicalMoment(spring.RotationalPlasticLimit.Value) : new PhysicalMoment(0);
            springCloned.TranslationalPlasticLimit = spring.TranslationalPlasticLimit != null ? new PhysicalForce(spring.TranslationalPlasticLimit.Value) : new PhysicalForce(0);
            // A missing spacing defaults to a length of 1 in M_KN_S_K, converted to the project
            // unit system obtained through ServiceLocator. This method therefore needs a loaded
            // project even for objects that are not in it.
            springCloned.HorizontalSpacing = spring.HorizontalSpacing != null ? new PhysicalLength(spring.HorizontalSpacing.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.Z = spring.Z != null ? new PhysicalLength(spring.Z.Value) : new PhysicalLength(0);
            springCloned.SpringType = spring.SpringType;
            springCloned.BaseShape = spring.BaseShape;
            springCloned.SpringBehaviour = spring.SpringBehaviour;
            springCloned.BaseWidth = spring.BaseWidth != null ? new PhysicalLength(spring.BaseWidth.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseLength = spring.BaseLength != null ? new PhysicalLength(spring.BaseLength.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseDia = spring.BaseDia != null ? new PhysicalLength(spring.BaseDia.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            // The base parameters use the same conversion pattern with their own defaults. For
            // example, a null BaseQultimate becomes 5000 read in M_KN_S_K and then expressed in
            // project units. BaseKinit and BasePlimit default to zero.
            springCloned.BaseQultimate = spring.BaseQultimate != null ? new PhysicalPressure(spring.BaseQultimate.Value) : new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(5000), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseQcritical = spring.BaseQcritical != null ? new PhysicalPressure(spring.BaseQcritical.Value) : new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(3000), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseYcritical = spring.BaseYcritical != null ? new PhysicalLength(spring.BaseYcritical.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseGinit = spring.BaseGinit != null ? new PhysicalPressure(spring.BaseGinit.Value) : new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(20000), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BasePoissonRatio = spring.BasePoissonRatio != null ? new PhysicalPure(spring.BasePoissonRatio.Value) : new PhysicalPure(UomSystem.Convert(new PhysicalPure(0.2), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BaseKinit = spring.BaseKinit != null ? new PhysicalTranslationalStiffness(spring.BaseKinit.Value) : new PhysicalTranslationalStiffness(UomSystem.Convert(new PhysicalTranslationalStiffness(0.0), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            springCloned.BasePlimit = spring.BasePlimit != null ? new PhysicalForce(spring.BasePlimit.Value) : new PhysicalForce(UomSystem.Convert(new PhysicalForce(0.0), UomSystemEnum.M_KN_S_K, ParatiePlus.Util.ServiceLocator.MainModelService.GetProject().ProjectUom).Value);

            // Registers or replaces the original-to-copy pair, so a repeated clone of the same
            // spring becomes the one used by CloneSpringDependentData.
            if (springMapping.ContainsKey(spring) == false)
            {
                springMapping.Add(spring, springCloned);
            } else
            {
                springMapping[spring] = springCloned;
            }

            // Resolves the waler after registration. It reuses an existing copy when walerMapping
            // has one and otherwise clones the waler here through CloneWaler.
            if (spring.Waler == null)
            {
                springCloned.Waler = null;
            }
            else if (walerMapping.ContainsKey(spring.Waler))
            {
                springCloned.Waler = walerMapping[spring.Waler];
            }
            else
            {
                springCloned.Waler = CloneWaler(spring.Waler);
            }
            
            // As with slip restraints, the wall is set only if it was already cloned, so walls
            // need mapping before springs.
            if (wallMapping.ContainsKey(spring.Wall))
            {
                springCloned.Wall = wallMapping[spring.Wall];
            }

            return springCloned;
        }


        /// <summary>
        /// Rekeys annular-ring stage data onto cloned rings and stages. Only rings present in
        /// annularRingMapping and stages present in stagesMapping are copied, and everything else
        /// is dropped without error.
        /// </summary>
        public Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> CloneAnnularRingDependentData(
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dependentData,
            System.Collections.Generic.IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> retVal = new();

            foreach (var item in dependentData)
            {
                // This method reads annularRingMapping but does not fill it, so the rings must
                // already have been cloned into that map before this call.
                if (annularRingMapping.ContainsKey(item.Key))
                { //if not in the new cloned model, ignore it
                    var annularRing = annularRingMapping[item.Key];
                    retVal.Add(annularRing, new Dictionary<Stage, AnnularRingStageDependentData>());

                    foreach (var innerDictionayItem in item.Value)
                    {
                        var stage = innerDictionayItem.Key;
                        if (stagesMapping.ContainsKey(innerDictionayItem.Key))
                        { //if not in the new cloned model, ignore it

                            var newStage = stagesMapping[innerDictionayItem.Key];
                            // Each surviving stage entry receives a fresh copy of its data under
                            // the cloned stage key.
                            retVal[annularRing].Add(newStage, CloneAnnularRingStageDependentData(innerDictionayItem.Value));
                        }
                    }
                }
            }

            return retVal;
        }

        
        
    }
}
