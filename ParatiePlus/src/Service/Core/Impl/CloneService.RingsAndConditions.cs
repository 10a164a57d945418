/*
 * Builds copies of annular rings, prescribed conditions, surface surcharges and their per-stage
 * data, giving each copied object a new Guid and fresh physical-quantity instances so that edits
 * to a copy do not reach the source values. The per-stage methods come in two forms. The TO
 * variants keep the original object and stage keys and clone only the values. The other variants
 * translate keys through the stage mapping passed in and, for surcharges, through the shared
 * surfaceSurchargeMapping field. CloneAnnularRing reads wallMapping and writes annularRingMapping,
 * so walls must be cloned before rings, and surcharges must be registered before their dependent
 * data is cloned.
 */
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Keeps every ring key and every stage key as they are and replaces only each per-stage
        /// value with a clone, so the result has the same shape as the input. Nothing is remapped
        /// or dropped, and a null inner dictionary would fail when it is enumerated.
        /// </summary>
        public Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> CloneAnnularRingDependentDataTO(
          Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dependentData)
        {
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dictionary = new Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>>();
            foreach (KeyValuePair<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> item in dependentData)
            {
                // The inner dictionary is created before the stage loop, so a ring with no stage
                // entries still appears in the result with an empty dictionary.
                dictionary.Add(item.Key, new Dictionary<Stage, AnnularRingStageDependentData>());
                foreach (KeyValuePair<Stage, AnnularRingStageDependentData> stageEntry in item.Value)
                {
                    Stage key = stageEntry.Key;
                    dictionary[item.Key].Add(key, CloneAnnularRingStageDependentData(stageEntry.Value));
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Copies the ring under a new Guid and records it in annularRingMapping so that later
        /// cloning steps can look up the clone from the original.
        /// </summary>
        public AnnularRing CloneAnnularRing(AnnularRing annularRing)
        {
            AnnularRing clonedAnnularRing = new AnnularRing(GuidGenerator.GenerateNewGuid());
            // A missing Angle, Z, HorizontalSpacing or PreStress becomes a zero-valued quantity,
            // so the clone never holds null for these four properties.
            clonedAnnularRing.Angle = ((annularRing.Angle != null) ? new PhysicalAngle(annularRing.Angle.Value) : new PhysicalAngle(0));
            clonedAnnularRing.IsConnectedToSlaveNode = annularRing.IsConnectedToSlaveNode;
            clonedAnnularRing.Name = annularRing.Name;
            clonedAnnularRing.Z = ((annularRing.Z != null) ? new PhysicalLength(annularRing.Z.Value) : new PhysicalLength(0));
            clonedAnnularRing.HorizontalSpacing = ((annularRing.HorizontalSpacing != null) ? new PhysicalLength(annularRing.HorizontalSpacing.Value) : new PhysicalLength(0));
            clonedAnnularRing.PreStress = ((annularRing.PreStress != null) ? new PhysicalForce(annularRing.PreStress.Value) : new PhysicalForce(0));
            // Section and Verification are assigned by reference, so the clone and the source
            // share those objects.
            clonedAnnularRing.Section = annularRing.Section;
            clonedAnnularRing.Verification = annularRing.Verification;
            // The clone is pointed at the cloned wall only when that wall has already been cloned
            // into wallMapping; otherwise Wall keeps whatever the AnnularRing constructor gives
            // it.
            if (wallMapping.ContainsKey(annularRing.Wall))
            {
                clonedAnnularRing.Wall = wallMapping[annularRing.Wall];
            }

            // If the same source ring is cloned again, the entry is overwritten, so lookups return
            // the most recent clone.
            if (!annularRingMapping.ContainsKey(annularRing))
            {
                annularRingMapping.Add(annularRing, clonedAnnularRing);
            }
            else
            {
                annularRingMapping[annularRing] = clonedAnnularRing;
            }

            return clonedAnnularRing;
        }

        /// <summary>
        /// Keeps the original PrescribedCondition keys but moves each stage entry to its new stage
        /// through stagesMapping. Stage entries whose stage is not in the mapping are dropped. A
        /// condition with no surviving entries still stays in the result with an empty dictionary.
        /// </summary>
        public Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> ClonePrescribedConditionDependentData(
          Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dictionary = new Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>>();
            foreach (KeyValuePair<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> item in dependentData)
            {
                dictionary.Add(item.Key, new Dictionary<Stage, PrescribedConditionStageDependentData>());
                foreach (KeyValuePair<Stage, PrescribedConditionStageDependentData> stageEntry in item.Value)
                {
                    Stage key = stageEntry.Key;
                    // If two old stages map to the same new stage, the second Add throws
                    // ArgumentException.
                    if (stagesMapping.ContainsKey(key))
                    {
                        Stage newStage = stagesMapping[key];
                        dictionary[item.Key].Add(newStage, ClonePrescribedConditionStageDependentData(stageEntry.Value));
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Same as ClonePrescribedConditionDependentData but without stage translation: condition
        /// keys and stage keys are copied unchanged and only the values are cloned.
        /// </summary>
        public Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> ClonePrescribedConditionDependentDataTO(
          Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dependentData)
        {
            Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dictionary = new Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>>();
            foreach (KeyValuePair<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> item in dependentData)
            {
                dictionary.Add(item.Key, new Dictionary<Stage, PrescribedConditionStageDependentData>());
                foreach (KeyValuePair<Stage, PrescribedConditionStageDependentData> stageEntry in item.Value)
                {
                    Stage key = stageEntry.Key;
                    dictionary[item.Key].Add(key, ClonePrescribedConditionStageDependentData(stageEntry.Value));
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Copies the condition under a new Guid. Unlike CloneAnnularRing, it neither remaps the
        /// wall nor records the clone in any mapping.
        /// </summary>
        public PrescribedCondition ClonePrescribedCondition(PrescribedCondition prescribedCondition)
        {
            PrescribedCondition clonedPrescribedCondition = new PrescribedCondition(GuidGenerator.GenerateNewGuid());
            clonedPrescribedCondition.Direction = prescribedCondition.Direction;
            // Elevation falls back to zero when it is missing.
            clonedPrescribedCondition.Elevation = ((prescribedCondition.Elevation != null) ? new PhysicalLength(prescribedCondition.Elevation.Value) : new PhysicalLength(0));
            clonedPrescribedCondition.IsConditionAbsolute = prescribedCondition.IsConditionAbsolute;
            // LinearValue and RotationValue stay null when absent instead of defaulting to zero,
            // so a null in the source is kept as null in the clone.
            clonedPrescribedCondition.LinearValue = ((prescribedCondition.LinearValue != null) ? new PhysicalLength(prescribedCondition.LinearValue.Value) : null);
            clonedPrescribedCondition.RotationValue = ((prescribedCondition.RotationValue != null) ? new PhysicalAngle(prescribedCondition.RotationValue.Value) : null);
            clonedPrescribedCondition.Name = prescribedCondition.Name;
            // Wall is copied by reference, so the clone refers to the same wall object as the
            // source.
            clonedPrescribedCondition.Wall = prescribedCondition.Wall;
            return clonedPrescribedCondition;
        }

        /// <summary>
        /// Translates both levels of keys: each surcharge goes through surfaceSurchargeMapping and
        /// each stage through stagesMapping, and anything unmapped is dropped. Example: with
        /// surcharge mapping {S1→S1'}, stage mapping {A→A'} and input {S1:{A:d1, B:d2}, S2:{A:d3}},
        /// the result is {S1':{A':clone of d1}}.
        /// </summary>
        public Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> CloneSurfaceSurchargeDependentData(
          Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> dependentData,
          IDictionary<Stage, Stage> stagesMapping)
        {
            var dictionary = new Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>>();
            foreach (KeyValuePair<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> item in dependentData)
            {
                // The mapping is only read here, so the surcharges must already have been cloned
                // and registered before this call. If two source surcharges map to the same clone,
                // the second Add throws.
                if (surfaceSurchargeMapping.ContainsKey(item.Key))
                {
                    SurfaceSurcharge key = surfaceSurchargeMapping[item.Key];
                    // The collection expression creates an empty inner dictionary, so a mapped
                    // surcharge whose stages are all unmapped still appears in the result.
                    dictionary.Add(key, []);
                    foreach (KeyValuePair<Stage, SurfaceSurchargeStageDependentData> stageEntry in item.Value)
                    {
                        Stage oldStage = stageEntry.Key;
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            Stage newStage = stagesMapping[oldStage];
                            dictionary[key].Add(newStage, CloneSurfaceSurchargeStageDependentData(stageEntry.Value));
                        }
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Copies surcharge and stage keys unchanged and clones only the per-stage values, with no
        /// lookup in surfaceSurchargeMapping.
        /// </summary>
        public Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> CloneSurfaceSurchargeDependentDataTO(
          Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> dependentData)
        {
            Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> dictionary = new Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>>();
            foreach (KeyValuePair<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> item in dependentData)
            {
                dictionary.Add(item.Key, new Dictionary<Stage, SurfaceSurchargeStageDependentData>());
                foreach (KeyValuePair<Stage, SurfaceSurchargeStageDependentData> stageEntry in item.Value)
                {
                    Stage key = stageEntry.Key;
                    dictionary[item.Key].Add(key, CloneSurfaceSurchargeStageDependentData(stageEntry.Value));
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Per-stage analysis data is keyed only by stage. Each stage key is kept and each value is
        /// cloned through CloneAnalysisPropertyDependentData.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> CloneAnalysisPropertyDependentDataTO(
          Dictionary<Stage, AnalysisPropertyStageDependentData> dependentData)
        {
            Dictionary<Stage, AnalysisPropertyStageDependentData> dictionary = new Dictionary<Stage, AnalysisPropertyStageDependentData>();
            foreach (KeyValuePair<Stage, AnalysisPropertyStageDependentData> item in dependentData)
            {
                dictionary.Add(item.Key, CloneAnalysisPropertyDependentData(item.Value));
            }

            return dictionary;
        }

        /// <summary>
        /// Builds a new data object field by field. Zcut, DredLeft and DredRight are created only
        /// when the source has them, so a null block in the source is left as the constructor sets
        /// it in the clone.
        /// </summary>
        public AnalysisPropertyStageDependentData CloneAnalysisPropertyDependentData(AnalysisPropertyStageDependentData data)
        {
            AnalysisPropertyStageDependentData analysisPropertyStageDependentData = new AnalysisPropertyStageDependentData();
            if (data.Zcut != null)
            {
                analysisPropertyStageDependentData.Zcut = new Zcut();
                analysisPropertyStageDependentData.Zcut.Active = data.Zcut.Active;
                // A missing Quota becomes a default-constructed PhysicalLength rather than null.
                analysisPropertyStageDependentData.Zcut.Quota = ((data.Zcut.Quota != null) ? new PhysicalLength(data.Zcut.Quota.Value) : new PhysicalLength());
            }

            if (data.DredLeft != null)
            {
                analysisPropertyStageDependentData.DredLeft = new Dred();
                analysisPropertyStageDependentData.DredLeft.Active = data.DredLeft.Active;
                // Within a Dred block, each missing length or factor becomes a default-constructed
                // quantity, so the cloned block has no null quantities.
                analysisPropertyStageDependentData.DredLeft.Zred = ((data.DredLeft.Zred != null) ? new PhysicalLength(data.DredLeft.Zred.Value) : new PhysicalLength());
                analysisPropertyStageDependentData.DredLeft.D_efactor = ((data.DredLeft.D_efactor != null) ? new PhysicalPure(data.DredLeft.D_efactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredLeft.D_ufactor = ((data.DredLeft.D_ufactor != null) ? new PhysicalPure(data.DredLeft.D_ufactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredLeft.U_efactor = ((data.DredLeft.U_efactor != null) ? new PhysicalPure(data.DredLeft.U_efactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredLeft.U_ufactor = ((data.DredLeft.U_ufactor != null) ? new PhysicalPure(data.DredLeft.U_ufactor.Value) : new PhysicalPure());
                // The wall is shared by reference with the source. When the source has none, a new
                // Wall is created that is not registered in wallMapping.
                analysisPropertyStageDependentData.DredLeft.Wall = ((data.DredLeft.Wall != null) ? data.DredLeft.Wall : new Wall());
            }

            if (data.DredRight != null)
            {
                analysisPropertyStageDependentData.DredRight = new Dred();
                analysisPropertyStageDependentData.DredRight.Active = data.DredRight.Active;
                analysisPropertyStageDependentData.DredRight.Zred = ((data.DredRight.Zred != null) ? new PhysicalLength(data.DredRight.Zred.Value) : new PhysicalLength());
                analysisPropertyStageDependentData.DredRight.D_efactor = ((data.DredRight.D_efactor != null) ? new PhysicalPure(data.DredRight.D_efactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredRight.D_ufactor = ((data.DredRight.D_ufactor != null) ? new PhysicalPure(data.DredRight.D_ufactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredRight.U_efactor = ((data.DredRight.U_efactor != null) ? new PhysicalPure(data.DredRight.U_efactor.Value) : new PhysicalPure());
                analysisPropertyStageDependentData.DredRight.U_ufactor = ((data.DredRight.U_ufactor != null) ? new PhysicalPure(data.DredRight.U_ufactor.Value) : new PhysicalPure());
                // Mirrors the left-side Wall handling: the source wall is shared, or a new,
                // unregistered Wall is created when it is null.
                analysisPropertyStageDependentData.DredRight.Wall = ((data.DredRight.Wall != null) ? data.DredRight.Wall : new Wall());
            }

            // Each DeltaPhi field is first set to a default PhysicalPure and then replaced when
            // the source has a value, so all four are non-null in the result even when the source
            // fields are null.
            analysisPropertyStageDependentData.DeltaPhiLeftDrive = new PhysicalPure();
            if (data.DeltaPhiLeftDrive != null)
            {
                analysisPropertyStageDependentData.DeltaPhiLeftDrive = new PhysicalPure(data.DeltaPhiLeftDrive.Value);
            }

            analysisPropertyStageDependentData.DeltaPhiLeftResist = new PhysicalPure();
            if (data.DeltaPhiLeftResist != null)
            {
                analysisPropertyStageDependentData.DeltaPhiLeftResist = new PhysicalPure(data.DeltaPhiLeftResist.Value);
            }

            analysisPropertyStageDependentData.DeltaPhiRightDrive = new PhysicalPure();
            if (data.DeltaPhiRightDrive != null)
            {
                analysisPropertyStageDependentData.DeltaPhiRightDrive = new PhysicalPure(data.DeltaPhiRightDrive.Value);
            }

            analysisPropertyStageDependentData.DeltaPhiRightResist = new PhysicalPure();
            if (data.DeltaPhiRightResist != null)
            {
                analysisPropertyStageDependentData.DeltaPhiRightResist = new PhysicalPure(data.DeltaPhiRightResist.Value);
            }

            return analysisPropertyStageDependentData;
        }
    }
}
