/*
 * Copies the per-stage data of 3D buildings, 3D footings, 3D area loads, materials and soil layers
 * into new nested dictionaries whose inner values are new objects. Each kind has two public entry
 * points. One replaces each stage key through the caller's stage dictionary and, except for soil
 * layers, each owner key through a mapping field of this class, dropping anything a mapping lacks.
 * The other, ending in TO, keeps every original key and only rebuilds the values. Both routes pass
 * each value through a per-type helper, and the mapping fields must already be filled before the
 * remapping methods run, or their results come out empty.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Builds the building data for cloned stages and buildings: every key of the returned
        /// outer and inner dictionaries is a new object, taken from building3DMapping and
        /// stagesMapping.
        /// </summary>
        public Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> CloneBuilding3DDependentData(Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> result = new Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>>();
            foreach (KeyValuePair<Building3D, Dictionary<Stage, Building3DStageDependentData>> pair in dependentData)
            {
                // A building with no entry in building3DMapping is dropped entirely, along with
                // all its stages.
                if (building3DMapping.ContainsKey(pair.Key))
                {
                    Building3D building3D = building3DMapping[pair.Key];
                    // The building is added even if none of its stages survive, so it can end up
                    // with an empty inner dictionary; if two old buildings map to the same new
                    // one, Add throws ArgumentException.
                    result.Add(building3D, new Dictionary<Stage, Building3DStageDependentData>());
                    foreach (KeyValuePair<Stage, Building3DStageDependentData> pair1 in pair.Value)
                    {
                        Stage oldStage = pair1.Key;
                        // Stages missing from stagesMapping are skipped, e.g. with data for S1, S2
                        // and S3 and a mapping of only S1→S1' and S2→S2', the inner dictionary
                        // gets just S1' and S2'.
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            Stage newStage = stagesMapping[oldStage];
                            // Two old stages mapped to the same new stage would make this Add
                            // throw, so stagesMapping is expected to be one-to-one over the stages
                            // present.
                            result[building3D].Add(newStage, CloneBuilding3DStageDependentData(pair1.Value));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Same copy as the method above but without remapping: the original building and stage
        /// objects stay as keys, and only the per-stage values are new instances.
        /// </summary>
        public Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> CloneBuilding3DDependentDataTO(Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> dependentData)
        {
            Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> result = new Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>>();
            foreach (KeyValuePair<Building3D, Dictionary<Stage, Building3DStageDependentData>> pair in dependentData)
            {
                // Add cannot hit a duplicate here because the keys come straight from another
                // dictionary, so the result has exactly the input's buildings and stages.
                result.Add(pair.Key, new Dictionary<Stage, Building3DStageDependentData>());
                foreach (KeyValuePair<Stage, Building3DStageDependentData> pair1 in pair.Value)
                {
                    Stage stage = pair1.Key;
                    result[pair.Key].Add(stage, CloneBuilding3DStageDependentData(pair1.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// Creates a new instance that receives only Active; any other member keeps whatever the
        /// object initializer leaves it, so the copy is detached from the source object.
        /// </summary>
        private Building3DStageDependentData CloneBuilding3DStageDependentData(Building3DStageDependentData data)
        {
            return new Building3DStageDependentData
            {
                Active = data.Active
            };
        }

        /// <summary>
        /// Footing counterpart of CloneBuilding3DDependentData, with footing3DMapping supplying the
        /// new footing for each old one.
        /// </summary>
        public Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> CloneFooting3DDependentData(Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> result = new Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>>();
            foreach (KeyValuePair<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> pair in dependentData)
            {
                // Footings absent from footing3DMapping are left out with all their stage data.
                if (footing3DMapping.ContainsKey(pair.Key))
                {
                    Footing3D footing3D = footing3DMapping[pair.Key];
                    // Added before its stages are checked, so a footing whose stages are all
                    // unmapped still appears with an empty inner dictionary.
                    result.Add(footing3D, new Dictionary<Stage, Footing3DStageDependentData>());
                    foreach (KeyValuePair<Stage, Footing3DStageDependentData> pair1 in pair.Value)
                    {
                        Stage oldStage = pair1.Key;
                        // Stages not present in stagesMapping are silently skipped rather than
                        // raising an error.
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            Stage newStage = stagesMapping[oldStage];
                            result[footing3D].Add(newStage, CloneFooting3DStageDependentData(pair1.Value));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps the original footing and stage keys and only replaces each value with a new
        /// instance.
        /// </summary>
        public Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> CloneFooting3DDependentDataTO(Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> dependentData)
        {
            Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> result = new Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>>();
            foreach (KeyValuePair<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> pair in dependentData)
            {
                result.Add(pair.Key, new Dictionary<Stage, Footing3DStageDependentData>());
                foreach (KeyValuePair<Stage, Footing3DStageDependentData> pair1 in pair.Value)
                {
                    Stage stage = pair1.Key;
                    result[pair.Key].Add(stage, CloneFooting3DStageDependentData(pair1.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike the building and area-load helpers this one is public, so it can also be called
        /// directly; it copies only Active into a new instance.
        /// </summary>
        public Footing3DStageDependentData CloneFooting3DStageDependentData(Footing3DStageDependentData data)
        {
            return new Footing3DStageDependentData
            {
                Active = data.Active
            };
        }

        /// <summary>
        /// Area-load counterpart of the remapping methods, using areaLoad3DMapping for the new load
        /// object and stagesMapping for the new stage.
        /// </summary>
        public Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> CloneAreaLoad3DDependentData(Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> result = new Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>>();
            foreach (KeyValuePair<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> pair in dependentData)
            {
                // An area load that was not cloned, and so has no entry in areaLoad3DMapping,
                // contributes nothing to the result.
                if (areaLoad3DMapping.ContainsKey(pair.Key))
                {
                    AreaLoad3D areaLoad3d = areaLoad3DMapping[pair.Key];
                    result.Add(areaLoad3d, new Dictionary<Stage, AreaLoad3DStageDependentData>());
                    foreach (KeyValuePair<Stage, AreaLoad3DStageDependentData> pair1 in pair.Value)
                    {
                        Stage oldStage = pair1.Key;
                        // Only stages listed in stagesMapping are carried across to the new load.
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            Stage newStage = stagesMapping[oldStage];
                            result[areaLoad3d].Add(newStage, CloneAreaLoad3DStageDependentData(pair1.Value));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps the original area-load and stage keys, cloning just the per-stage values.
        /// </summary>
        public Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> CloneAreaLoad3DDependentDataTO(Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> dependentData)
        {
            Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> result = new Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>>();
            foreach (KeyValuePair<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> pair in dependentData)
            {
                result.Add(pair.Key, new Dictionary<Stage, AreaLoad3DStageDependentData>());
                foreach (KeyValuePair<Stage, AreaLoad3DStageDependentData> pair1 in pair.Value)
                {
                    Stage stage = pair1.Key;
                    result[pair.Key].Add(stage, CloneAreaLoad3DStageDependentData(pair1.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// qZ and Z are rebuilt from their Value as new PhysicalForce and PhysicalLength objects,
        /// so the copy shares no quantity instance with the source; a null quantity stays null
        /// instead of becoming an empty one.
        /// </summary>
        private AreaLoad3DStageDependentData CloneAreaLoad3DStageDependentData(AreaLoad3DStageDependentData data)
        {
            return new AreaLoad3DStageDependentData
            {
                Active = data.Active,
                qZ = data.qZ != null ? new PhysicalForce(data.qZ.Value) : null,
                Z = data.Z != null ? new PhysicalLength(data.Z.Value) : null
            };
        }
        /// <summary>
        /// Material counterpart of the remapping methods, using baseMaterialMapping; it shares its
        /// name with the private one-argument helper below and calls that overload for each value.
        /// </summary>
        public Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> CloneMaterialDependentData(Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> result = new Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>();
            foreach (KeyValuePair<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> pair in dependentData)
            {
                // Materials without an entry in baseMaterialMapping are dropped.
                if (baseMaterialMapping.ContainsKey(pair.Key))
                {
                    BaseMaterial newMaterial = baseMaterialMapping[pair.Key];
                    result.Add(newMaterial, new Dictionary<Stage, MaterialStageDependentData>());
                    foreach (KeyValuePair<Stage, MaterialStageDependentData> pair1 in pair.Value)
                    {
                        Stage oldStage = pair1.Key;
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            Stage newStage = stagesMapping[oldStage];
                            // Resolves to the private MaterialStageDependentData overload, not a
                            // recursive call, because the argument is a single stage value.
                            result[newMaterial].Add(newStage, CloneMaterialDependentData(pair1.Value));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps the original material and stage keys, only cloning each stage value.
        /// </summary>
        public Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> CloneMaterialDependentDataTO(Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> dependentData)
        {
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> result = new Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>();
            foreach (KeyValuePair<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> pair in dependentData)
            {
                result.Add(pair.Key, new Dictionary<Stage, MaterialStageDependentData>());
                foreach (KeyValuePair<Stage, MaterialStageDependentData> pair1 in pair.Value)
                {
                    Stage stage = pair1.Key;
                    result[pair.Key].Add(stage, CloneMaterialDependentData(pair1.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike the area-load helper, a missing Elastic is not kept as null. When Elastic or its
        /// Value is null the copy gets a freshly constructed PhysicalPressure, so callers never see
        /// a null Elastic on the result. Description is assigned as the same reference.
        /// </summary>
        private MaterialStageDependentData CloneMaterialDependentData(MaterialStageDependentData data)
        {
            MaterialStageDependentData materialStageDependentData = new MaterialStageDependentData
            {
                Elastic = data.Elastic != null && data.Elastic.Value != null ? new PhysicalPressure(data.Elastic.Value.Value) : new PhysicalPressure(),
                Description = data.Description
            };
            return materialStageDependentData;
        }
        /// <summary>
        /// Remaps only the stages: the AnalysisSoilLayer keys are reused as they are, because no
        /// soil-layer mapping is consulted, and the values go through CloneSlopeStageDependentData.
        /// </summary>
        public Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> CloneSlopeDataDependentData(Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> result = new Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>>();

            foreach (AnalysisSoilLayer analysisSoil in dependentData.Keys)
            {
                // Each layer is added even if none of its stages are mapped, leaving an empty
                // inner dictionary.
                result.Add(analysisSoil, new Dictionary<Stage, SlopeStageDependentData>());
                foreach (KeyValuePair<Stage, SlopeStageDependentData> pair1 in dependentData[analysisSoil])
                {
                    Stage oldStage = pair1.Key;
                    // Stages absent from stagesMapping are skipped, as in the other remapping
                    // methods.
                    if (stagesMapping.ContainsKey(oldStage))
                    {
                        Stage newStage = stagesMapping[oldStage];
                        result[analysisSoil].Add(newStage, CloneSlopeStageDependentData(pair1.Value));
                    }
                }
            }
           
            return result;
        }
        /// <summary>
        /// Keeps both the soil-layer and stage keys unchanged and replaces each value with the
        /// result of CloneSlopeStageDependentData.
        /// </summary>
        public Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> CloneSlopeDataDependentDataTO(Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> dependentData)
        {
            Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> result = new Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>>();
            foreach (KeyValuePair<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> pair in dependentData)
            {
                result.Add(pair.Key, new Dictionary<Stage, SlopeStageDependentData>());
                foreach (KeyValuePair<Stage, SlopeStageDependentData> pair1 in pair.Value)
                {
                    Stage stage = pair1.Key;
                    result[pair.Key].Add(stage, CloneSlopeStageDependentData(pair1.Value));
                }
            }
            return result;
        }
    }
}
