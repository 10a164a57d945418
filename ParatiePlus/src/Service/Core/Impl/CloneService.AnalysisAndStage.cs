/*
 * Builds copies of analysis settings, stratigraphy and stages, giving each copy a fresh identifier
 * from GuidGenerator. Stages are cloned first with CloneStage, and the caller pairs each original
 * stage with its clone in a mapping. CloneAnalysisProperty then uses that mapping to re-key its
 * per-stage data onto the cloned stages. Physical quantities are rebuilt as new objects, while
 * stratigraphy layers are carried over by reference.
 */
using System.Collections.Generic;
using ParatiePlus.Service.Core;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Returns a new AnalysisProperty whose per-stage data is keyed by the stages that
        /// stagesMapping's values point to, so the mapping must already pair every relevant
        /// original stage with its clone.
        /// </summary>
        public AnalysisProperty CloneAnalysisProperty(AnalysisProperty analysisProperty, IDictionary<Stage, Stage> stagesMapping)
        {
            // Each physical-quantity property becomes a new PhysicalPure, PhysicalLength or
            // PhysicalAngle built from the source's Value. A missing wrapper or one with a null
            // Value both give null in the copy. The remaining properties are assigned straight
            // from the source.
            var propDataCopy = new AnalysisProperty {
                //non vale la pena clonare l'id anche se proviene da file?
                Id = GuidGenerator.GenerateNewGuid(),
                Arching = analysisProperty.Arching,
                Alpha_up = analysisProperty.Alpha_up?.Value != null ? new PhysicalPure(analysisProperty.Alpha_up.Value) : null,
                Alpha_down = analysisProperty.Alpha_down?.Value != null ? new PhysicalPure(analysisProperty.Alpha_down.Value) : null,
                ArchingMaxPassivePressure=analysisProperty.ArchingMaxPassivePressure?.Value != null ? new PhysicalPure(analysisProperty.ArchingMaxPassivePressure.Value) : null,
                ArchingMinActivePressure=analysisProperty.ArchingMinActivePressure?.Value != null ? new PhysicalPure(analysisProperty.ArchingMinActivePressure.Value) : null,
                BetaDependencyKa=analysisProperty.BetaDependencyKa,
                BetaDependencyKp=analysisProperty.BetaDependencyKp,
                DeltaDependencyKa=analysisProperty.DeltaDependencyKa,
                DeltaDependencyKp=analysisProperty.DeltaDependencyKp,
                DeltaMesh=analysisProperty.DeltaMesh?.Value != null ? new PhysicalLength(analysisProperty.DeltaMesh.Value) : null,
                DeltaMeshSurcharge = analysisProperty.DeltaMeshSurcharge?.Value != null ? new PhysicalLength(analysisProperty.DeltaMeshSurcharge.Value) : null,
                DeltaPhiLeftDrive = analysisProperty.DeltaPhiLeftDrive?.Value != null ? new PhysicalPure(analysisProperty.DeltaPhiLeftDrive.Value) : null,
                DeltaPhiLeftResist = analysisProperty.DeltaPhiLeftResist?.Value != null ? new PhysicalPure(analysisProperty.DeltaPhiLeftResist.Value) : null,
                DeltaPhiRightDrive = analysisProperty.DeltaPhiRightDrive?.Value != null ? new PhysicalPure(analysisProperty.DeltaPhiRightDrive.Value) : null,
                DeltaPhiRightResist = analysisProperty.DeltaPhiRightResist?.Value != null ? new PhysicalPure(analysisProperty.DeltaPhiRightResist.Value) : null,
                MaxIterationNumber=analysisProperty.MaxIterationNumber,
                DefaultSubSteps=analysisProperty.DefaultSubSteps,
                NoTension=analysisProperty.NoTension,
                PlasticHingeAlgorithm=analysisProperty.PlasticHingeAlgorithm,
                ContactAlgorithm=analysisProperty.ContactAlgorithm,
                MaxPenetration=analysisProperty.MaxPenetration?.Value != null ? new PhysicalLength(analysisProperty.MaxPenetration.Value) : null,
                PenaltyFactorForContact=analysisProperty.PenaltyFactorForContact?.Value != null ? new PhysicalPure(analysisProperty.PenaltyFactorForContact.Value) : null,
                PlasticHingeHardening=analysisProperty.PlasticHingeHardening?.Value != null ? new PhysicalPure(analysisProperty.PlasticHingeHardening.Value) : null,
                PlasticHingeStifperc=analysisProperty.PlasticHingeStifperc?.Value != null ? new PhysicalPure(analysisProperty.PlasticHingeStifperc.Value) : null,
                SettlEstPPlusDilation=analysisProperty.SettlEstPPlusDilation?.Value != null ? new PhysicalAngle(analysisProperty.SettlEstPPlusDilation.Value) : null,
                SettlEstPPlusVertFraction=analysisProperty.SettlEstPPlusVertFraction?.Value != null ? new PhysicalPure(analysisProperty.SettlEstPPlusVertFraction.Value) : null,
                SettlEstBooneAratio=analysisProperty.SettlEstBooneAratio?.Value != null ? new PhysicalPure(analysisProperty.SettlEstBooneAratio.Value) : null,
                SettlEstBooneDsratio=analysisProperty.SettlEstBooneDsratio?.Value != null ? new PhysicalPure(analysisProperty.SettlEstBooneDsratio.Value) : null,
                SettlEstBooneDminratio=analysisProperty.SettlEstBooneDminratio?.Value != null ? new PhysicalPure(analysisProperty.SettlEstBooneDminratio.Value) : null,
                SettlEstBooneInflectionConstant=analysisProperty.SettlEstBooneInflectionConstant?.Value != null ? new PhysicalPure(analysisProperty.SettlEstBooneInflectionConstant.Value) : null,
                SettlEstKJHH_Y1=analysisProperty.SettlEstKJHH_Y1?.Value != null ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y1.Value) : null,
                SettlEstKJHH_Y2=analysisProperty.SettlEstKJHH_Y2?.Value != null ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y2.Value) : null,
                SettlEstKJHH_Y3=analysisProperty.SettlEstKJHH_Y3?.Value != null ? new PhysicalPure(analysisProperty.SettlEstKJHH_Y3.Value) : null,
                SlopeContribution=analysisProperty.SlopeContribution,
                SolveUntilStageNumber=analysisProperty.SolveUntilStageNumber,
                TotalStressPathOnly=analysisProperty.TotalStressPathOnly,
                ZDofActive=analysisProperty.ZDofActive,
                UseKaKp=analysisProperty.UseKaKp,
                Wgap=analysisProperty.Wgap,
                StageAnalysisPropertyDependentData=CloneAnalysisPropertyStageDependentData(analysisProperty.StageAnalysisPropertyDependentData, stagesMapping),

            };

            return propDataCopy;
        }

        /// <summary>
        /// Re-keys per-stage data onto cloned stages and clones each value with
        /// CloneAnalysisPropertyDependentData. A null data dictionary throws in the foreach.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> CloneAnalysisPropertyStageDependentData(Dictionary<Stage, AnalysisPropertyStageDependentData> data, IDictionary<Stage, Stage> stagesMapping)
        {
            var result = new Dictionary<Stage, AnalysisPropertyStageDependentData>();
            foreach(var item in data)
            {
                var tempOldStage = item.Key;
                // Entries whose stage has no mapping are dropped rather than carried over. For
                // example, data {A: d1, B: d2} with mapping {A → A2} yields only {A2: clone of
                // d1}.
                if(stagesMapping.ContainsKey(tempOldStage))
                {
                    var tempNewStage=stagesMapping[tempOldStage];
                    var clonedAnalysis = CloneAnalysisPropertyDependentData(item.Value);
                    // Add throws if two original stages map to the same new stage, because the
                    // result would then receive a duplicate key.
                    result.Add(tempNewStage, clonedAnalysis);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies both wall layer lists into a new AnalysisStratigraphy with a new Id.
        /// </summary>
        public AnalysisStratigraphy CloneAnalysisStratigraphy(AnalysisStratigraphy analysisStratigraphy)
        {
            var copy = new AnalysisStratigraphy();

            copy.Id = GuidGenerator.GenerateNewGuid();

            // A null source list is skipped, so the copy keeps whatever list the
            // AnalysisStratigraphy constructor gave it. Add is called on the copy's lists
            // directly, so those lists must exist right after construction.
            if (analysisStratigraphy.LeftWallAnalysisLayers != null)
            {
                foreach (var analysisLayer in analysisStratigraphy.LeftWallAnalysisLayers)
                {
                    // The same layer objects are added, not clones, so a change to a layer is seen
                    // through both the original and the copy.
                    copy.LeftWallAnalysisLayers.Add(analysisLayer);
                }
            }

            if (analysisStratigraphy.RightWallAnalysisLayers != null)
            {
                foreach (var analysisLayer in analysisStratigraphy.RightWallAnalysisLayers)
                {
                    copy.RightWallAnalysisLayers.Add(analysisLayer);
                }
            }

            return copy;
        }

        /// <summary>
        /// Creates a stage with the same name and a new Id. TopLine, Water, Surcharges and
        /// SlopeStabilityAnalysisProperty are each cloned by their own CloneXxx method, and
        /// Subincrements is assigned directly. The result is not recorded in any stage mapping
        /// here, so the caller must pair it with the original before cloning analysis properties.
        /// </summary>
        public Stage CloneStage(Stage stage)
        {
            var stageCopy = new Stage(stage.Name) {
                Id = GuidGenerator.GenerateNewGuid(),
                Subincrements = stage.Subincrements,
                TopLine = CloneTopLine(stage.TopLine),
                Water = CloneWater(stage.Water),
                Surcharges = CloneSurcharges(stage.Surcharges),
                SlopeStabilityAnalysisProperty = CloneSlopeStabilityAnalysisProperty(stage.SlopeStabilityAnalysisProperty)
            };
            // Callers build the stage mapping from this return value paired with the original
            // stage.
            return stageCopy;
        }

    }
}
