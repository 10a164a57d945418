/*
 * Copies soil definitions, soil layers, tie-back activations and the per-stage data of walls, wall
 * elements, combined wall elements and soil layers. CloneSoil and CloneSoilLayer give each copy a
 * new identifier from GuidGenerator and copy its values across. The methods that take a
 * stagesMapping move every entry onto the cloned stage it maps to. The wall, wall-element and
 * combined-wall-element variants also read the wallMapping, wallElementMapping and
 * combinedWallElementMapping fields, so those mappings must already be filled. The "TO" variants
 * keep the original keys and clone only the stage data values.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        #region CLONE METHODS
        #region OBJECTS
        /// <summary>
        /// Builds a new Soil with a fresh identifier and copies each property named in the
        /// initializer from the source. The copy is property by property, so a property added to
        /// Soil but not listed here keeps whatever the Soil constructor gives it in the clone. A
        /// null soil fails with NullReferenceException when the first property is read.
        /// </summary>
        public Soil CloneSoil(Soil soil)
        {
            // The initializer assignments run after the constructor, so the copied values replace
            // any defaults the constructor set. Only the identifier differs from the source.
            return new Soil(GuidGenerator.GenerateNewGuid())
            {
                Behaviour = soil.Behaviour,
                BondPileQbu = soil.BondPileQbu,
                BondPileQskinu = soil.BondPileQskinu,
                BondSoilNailQskinu = soil.BondSoilNailQskinu,
                BondSoilNailSubgradeKs = soil.BondSoilNailSubgradeKs,
                BondTiebackQskinuGravity = soil.BondTiebackQskinuGravity,
                BondTiebackQskinuIRS = soil.BondTiebackQskinuIRS,
                BondTiebackQskinuIGU = soil.BondTiebackQskinuIGU,
                BondTiebackAlfaGravity = soil.BondTiebackAlfaGravity,
                BondTiebackAlfaIRS = soil.BondTiebackAlfaIRS,
                BondTiebackAlfaIGU = soil.BondTiebackAlfaIGU,
                ClayBehaviour = soil.ClayBehaviour,
                Description = soil.Description,
                ElasticConstantEu = soil.ElasticConstantEu,
                ElasticConstantEuGradient = soil.ElasticConstantEuGradient,
                ElasticConstantEur = soil.ElasticConstantEur,
                ElasticConstantEvc = soil.ElasticConstantEvc,
                ElasticProperty = soil.ElasticProperty,
                ElasticStiffnessMultiplier = soil.ElasticStiffnessMultiplier,
                ElasticVariableAh = soil.ElasticVariableAh,
                ElasticVariableAv = soil.ElasticVariableAv,
                ElasticVariableExp = soil.ElasticVariableExp,
                ElasticVariablePa = soil.ElasticVariablePa,
                ElasticVariableRurRvc = soil.ElasticVariableRurRvc,
                ElasticVariableRvc = soil.ElasticVariableRvc,
                ElasticWinklerKu = soil.ElasticWinklerKu,
                ElasticWinklerKur = soil.ElasticWinklerKur,
                ElasticWinklerKvc = soil.ElasticWinklerKvc,
                GraphicsColor = soil.GraphicsColor,
                GraphicsImageName = soil.GraphicsImageName,
                InitialStressK0nc = soil.InitialStressK0nc,
                InitialStressNocr = soil.InitialStressNocr,
                Name = soil.Name,
                PermeabilityKx = soil.PermeabilityKx,
                PermeabilityKz = soil.PermeabilityKz,
                ResistanceClayFiCV = soil.ResistanceClayFiCV,
                ResistanceClayFiP = soil.ResistanceClayFiP,
                ResistanceClayMinPressureKa = soil.ResistanceClayMinPressureKa,
                ResistanceClayMinPressureSH = soil.ResistanceClayMinPressureSH,
                ResistanceClaySu = soil.ResistanceClaySu,
                ResistanceClaySuGradient = soil.ResistanceClaySuGradient,
                ResistanceClayAppCohe = soil.ResistanceClayAppCohe,
                ResistanceClayAppCoheGradient = soil.ResistanceClayAppCoheGradient,
                ResistanceClayThrustKacv = soil.ResistanceClayThrustKacv,
                ResistanceClayThrustKap = soil.ResistanceClayThrustKap,
                ResistanceClayThrustKpcv = soil.ResistanceClayThrustKpcv,
                ResistanceClayThrustKpp = soil.ResistanceClayThrustKpp,
                ResistanceMohrCoulombC = soil.ResistanceMohrCoulombC,
                ResistanceMohrCoulombFi = soil.ResistanceMohrCoulombFi,
                ResistanceMohrCoulombKa = soil.ResistanceMohrCoulombKa,
                ResistanceMohrCoulombKp = soil.ResistanceMohrCoulombKp,
                UnitWeightGammaDry = soil.UnitWeightGammaDry,
                UnitWeightGammaSat = soil.UnitWeightGammaSat,
                ResistanceDeltaConcrete = soil.ResistanceDeltaConcrete,
                ResistanceDeltaSteel = soil.ResistanceDeltaSteel,
                ResistanceDeltaUser = soil.ResistanceDeltaUser,
                TZ_UseHorizontalElasticModules = soil.TZ_UseHorizontalElasticModules,
                TZ_UseLimitDeformation = soil.TZ_UseLimitDeformation,
                TZ_LimitDeformation = soil.TZ_LimitDeformation,
                TZ_UseHorizontalReactionConstant = soil.TZ_UseHorizontalReactionConstant,
                TZ_HorizontalReactionConstant = soil.TZ_HorizontalReactionConstant,
                TZ_Delta = soil.TZ_Delta,
                TZ_CohesionAlpha = soil.TZ_CohesionAlpha,
                TZ_Qslimit = soil.TZ_Qslimit,
                Est_CC = soil.Est_CC,
                Est_ClayContentCC = soil.Est_ClayContentCC,
                Est_ConeFactorNk = soil.Est_ConeFactorNk,
                Est_CU = soil.Est_CU,
                Est_D10 = soil.Est_D10,
                Est_D30 = soil.Est_D30,
                Est_D50 = soil.Est_D50,
                Est_D60 = soil.Est_D60,
                Est_Dr = soil.Est_Dr,
                Est_EmaxEmin = soil.Est_EmaxEmin,
                Est_Eta = soil.Est_Eta,
                Est_Ficv = soil.Est_Ficv,
                Est_FicvForClays = soil.Est_FicvForClays,
                Est_Fifirst = soil.Est_Fifirst,
                Est_FineContentFC = soil.Est_FineContentFC,
                Est_Fipeak = soil.Est_Fipeak,
                Est_FipeakForClays = soil.Est_FipeakForClays,
                Est_LiquidLimitLL = soil.Est_LiquidLimitLL,
                Est_NFirst60 = soil.Est_NFirst60,
                Est_NormalizationCoefficientCn = soil.Est_NormalizationCoefficientCn,
                Est_Nspt = soil.Est_Nspt,
                Est_OCR = soil.Est_OCR,
                Est_Pl = soil.Est_Pl,
                Est_PlasticityIndexPI = soil.Est_PlasticityIndexPI,
                Est_PlasticityLimitPL = soil.Est_PlasticityLimitPL,
                Est_ShaftResistanceQs = soil.Est_ShaftResistanceQs,
                Est_SigmaFirstV = soil.Est_SigmaFirstV,
                Est_SigmaV = soil.Est_SigmaV,
                Est_SpecificGravityG = soil.Est_SpecificGravityG,
                Est_TipResistanceQc = soil.Est_TipResistanceQc,
                Est_VoidRatioE = soil.Est_VoidRatioE,
                Est_Vs = soil.Est_Vs,
                Est_NsptForSptEstimator = soil.Est_NsptForSptEstimator,
                Est_FipeakNavfac = soil.Est_FipeakNavfac,
                Est_GammaTNavfac = soil.Est_GammaTNavfac,
                Est_YoungModulusEvc = soil.Est_YoungModulusEvc,
                Est_Su = soil.Est_Su,

                Flac_SoilModel = soil.Flac_SoilModel,
                Flac_Pref = soil.Flac_Pref,
                Flac_S1 = soil.Flac_S1,
                Flac_S2 = soil.Flac_S2,
                Flac_S3 = soil.Flac_S3,
                Flac_InitVoidRatio = soil.Flac_InitVoidRatio,
                Flac_Cohesion = soil.Flac_Cohesion,
                Flac_Friction = soil.Flac_Friction,
                Flac_Dilation = soil.Flac_Dilation,
                Flac_Tension = soil.Flac_Tension,
                Flac_Poisson = soil.Flac_Poisson,
                Flac_ExponentM = soil.Flac_ExponentM,
                Flac_E50ref = soil.Flac_E50ref,
                Flac_Eurref = soil.Flac_Eurref,
                Flac_Young = soil.Flac_Young


            };
        }

        /// <summary>
        /// Copies a layer under a new identifier. Each point is rebuilt with the PointXZ copy
        /// constructor into a new list, so moving a point on the clone leaves the source layer's
        /// point objects alone. The Soil reference is shared and not cloned.
        /// </summary>
        public SoilLayer CloneSoilLayer(SoilLayer layer)
        {
            SoilLayer newLayer = new SoilLayer(GuidGenerator.GenerateNewGuid());
            newLayer.HorizontalElevation = layer.HorizontalElevation;
            newLayer.Ko = layer.Ko;
            newLayer.Ocr = layer.Ocr;
            // Without this check a layer with no points would throw when enumerated. In that case
            // the clone keeps whatever Points value the SoilLayer constructor sets.
            if (layer.Points != null)
            {
                newLayer.Points = new List<ParatiePlusModel.Model.PointXZ>();
                foreach (ParatiePlusModel.Model.PointXZ point in layer.Points)
                {
                    newLayer.Points.Add(new ParatiePlusModel.Model.PointXZ(point));
                }
            }
            // Both layers now point at the same Soil instance, so an edit to that soil's
            // parameters shows through either layer. Call CloneSoil separately if an independent
            // soil is needed.
            newLayer.Soil = layer.Soil;
            newLayer.SoilLayerType = layer.SoilLayerType;
            return newLayer;
        }

        /// <summary>
        /// Rebuilds the stage-to-tie-back activation map so it refers to cloned stages and cloned
        /// tie-backs. A stage missing from stagesMapping drops its whole entry, and a tie-back
        /// missing from tieBacksMapping is left out of its list. For example, {S1:[T1,T2], S2:[T3]}
        /// with stages S1→S1' and tie-backs T1→T1' only gives {S1':[T1']}. The order of the
        /// remaining tie-backs is kept.
        /// </summary>
        public Dictionary<Stage, List<TieBack>> CloneStageTieBackActivation(Dictionary<Stage, List<TieBack>> stageTieBackActivation, IDictionary<Stage, Stage> stagesMapping, IDictionary<TieBack, TieBack> tieBacksMapping)
        {
            Dictionary<Stage, List<TieBack>> newStageTieBackActivation = new Dictionary<Stage, List<TieBack>>();

            foreach (KeyValuePair<Stage, List<TieBack>> pair in stageTieBackActivation)
            {
                Stage currentStage = pair.Key;
                // If two source stages map to the same cloned stage, the second Add below throws
                // ArgumentException.
                if (stagesMapping.ContainsKey(currentStage))
                {
                    Stage currentClonedStage = stagesMapping[currentStage];
                    // The list is created before any tie-back is checked, so a mapped stage always
                    // appears, even with an empty list when none of its tie-backs map.
                    newStageTieBackActivation.Add(currentClonedStage, new List<TieBack>());
                    foreach (TieBack tieBack in pair.Value)
                    {
                        if (tieBacksMapping.ContainsKey(tieBack))
                        {
                            TieBack clonedTieBack = tieBacksMapping[tieBack];
                            newStageTieBackActivation[currentClonedStage].Add(clonedTieBack);
                        }
                    }
                }
            }

            return newStageTieBackActivation;
        }

        /// <summary>
        /// Rebuilds each wall's per-stage data under the cloned wall and cloned stages, cloning
        /// each value with CloneWallStageDependentData. The wall lookup goes through the
        /// wallMapping field, not a parameter, so the walls must be cloned and mapped before this
        /// is called. Otherwise every entry is dropped and an empty dictionary comes back.
        /// </summary>
        public Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> CloneWallDependentData(
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> newDependentData = new Dictionary<Wall, Dictionary<Stage, WallStageDependentData>>();
            foreach (KeyValuePair<Wall, Dictionary<Stage, WallStageDependentData>> objectDependentData in dependentData)
            {
                // A wall with no mapping is skipped together with all of its stage data.
                if (wallMapping.ContainsKey(objectDependentData.Key))
                {
                    Wall newWall = wallMapping[objectDependentData.Key];
                    newDependentData.Add(newWall, new Dictionary<Stage, WallStageDependentData>());
                    foreach (KeyValuePair<Stage, WallStageDependentData> stageData in objectDependentData.Value)
                    {
                        Stage currentStage = stageData.Key;
                        // A stage with no mapping is skipped. The wall still keeps its inner
                        // dictionary, which may end up empty.
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            newDependentData[newWall].Add(clonedStage, CloneWallStageDependentData(stageData.Value));
                        }

                    }
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Makes a copy that keeps the same Wall and Stage objects as keys and clones only the
        /// WallStageDependentData values. The result shares keys with the source while its values
        /// are independent. For example, {W:{S:d}} becomes {W:{S:d'}}, where d' is a new clone of
        /// d.
        /// </summary>
        public Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> CloneWallDependentDataTO(
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> dependentData)
        {
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> newDependentData = new Dictionary<Wall, Dictionary<Stage, WallStageDependentData>>();
            foreach (KeyValuePair<Wall, Dictionary<Stage, WallStageDependentData>> objectDependentData in dependentData)
            {
                // The source keys are unique, so these Adds cannot collide.
                newDependentData.Add(objectDependentData.Key, new Dictionary<Stage, WallStageDependentData>());
                foreach (KeyValuePair<Stage, WallStageDependentData> stageData in objectDependentData.Value)
                {
                    Stage currentStage = stageData.Key;
                    newDependentData[objectDependentData.Key].Add(currentStage, CloneWallStageDependentData(stageData.Value));
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Rebuilds the stage-keyed soil layer data, moving each entry to its cloned stage and
        /// cloning every list item in order with CloneSoilLayerStageDependentData. No layer mapping
        /// is applied here, so any references inside the items are only as new as that method makes
        /// them. Stages missing from stagesMapping are dropped.
        /// </summary>
        public Dictionary<Stage, List<SoilLayerStageDependentData>> CloneSoilLayerDependentData(
            Dictionary<Stage, List<SoilLayerStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Stage, List<SoilLayerStageDependentData>> newDependentData = new Dictionary<Stage, List<SoilLayerStageDependentData>>();
            foreach (KeyValuePair<Stage, List<SoilLayerStageDependentData>> dependentDates in dependentData)
            {
                Stage currentStage = dependentDates.Key;
                if (stagesMapping.ContainsKey(currentStage))
                {
                    Stage currentClonedStage = stagesMapping[currentStage];
                    // If two source stages map to the same cloned stage, Add throws
                    // ArgumentException.
                    newDependentData.Add(currentClonedStage, new List<SoilLayerStageDependentData>());
                    foreach (SoilLayerStageDependentData layerData in dependentDates.Value)
                    {
                        newDependentData[currentClonedStage].Add(CloneSoilLayerStageDependentData(layerData));
                    }
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Same as CloneSoilLayerDependentData, but it keeps the original Stage keys: each list is
        /// new and each item is cloned, while the stages themselves are shared with the source.
        /// </summary>
        public Dictionary<Stage, List<SoilLayerStageDependentData>> CloneSoilLayerDependentDataTO(
            Dictionary<Stage, List<SoilLayerStageDependentData>> dependentData)
        {
            Dictionary<Stage, List<SoilLayerStageDependentData>> newDependentData = new Dictionary<Stage, List<SoilLayerStageDependentData>>();
            foreach (KeyValuePair<Stage, List<SoilLayerStageDependentData>> dependentDates in dependentData)
            {
                Stage currentStage = dependentDates.Key;
                newDependentData.Add(currentStage, new List<SoilLayerStageDependentData>());
                foreach (SoilLayerStageDependentData layerData in dependentDates.Value)
                {
                    newDependentData[currentStage].Add(CloneSoilLayerStageDependentData(layerData));
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Works the same way as CloneWallDependentData for wall elements. Element keys are
        /// resolved through the wallElementMapping field, stage keys through stagesMapping, and
        /// each value is cloned with CloneWallElementStageDependentData. An element or stage
        /// without a mapping is left out.
        /// </summary>
        public Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> CloneWallElementDependentData(
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> newDependentData = new Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>>();
            foreach (KeyValuePair<WallElement, Dictionary<Stage, WallElementStageDependentData>> objectDependentData in dependentData)
            {
                // wallElementMapping must be filled before this call, or nothing is copied.
                if (wallElementMapping.ContainsKey(objectDependentData.Key))
                {
                    WallElement newWallElement = wallElementMapping[objectDependentData.Key];
                    newDependentData.Add(newWallElement, new Dictionary<Stage, WallElementStageDependentData>());
                    foreach (KeyValuePair<Stage, WallElementStageDependentData> stageData in objectDependentData.Value)
                    {
                        Stage currentStage = stageData.Key;
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            newDependentData[newWallElement].Add(clonedStage, CloneWallElementStageDependentData(stageData.Value));
                        }

                    }
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Keeps the original WallElement and Stage keys and clones only the per-stage values. The
        /// outer and inner dictionaries are new objects.
        /// </summary>
        public Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> CloneWallElementDependentDataTO(
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> dependentData)
        {
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> newDependentData = new Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>>();
            foreach (KeyValuePair<WallElement, Dictionary<Stage, WallElementStageDependentData>> objectDependentData in dependentData)
            {
                newDependentData.Add(objectDependentData.Key, new Dictionary<Stage, WallElementStageDependentData>());
                foreach (KeyValuePair<Stage, WallElementStageDependentData> stageData in objectDependentData.Value)
                {
                    Stage currentStage = stageData.Key;
                    newDependentData[objectDependentData.Key].Add(currentStage, CloneWallElementStageDependentData(stageData.Value));
                }

            }

            return newDependentData;
        }

        /// <summary>
        /// Same pattern for combined wall elements, using the combinedWallElementMapping field for
        /// owners and stagesMapping for stages. Values are cloned through
        /// CloneCombinedWallElementStageDependentData.
        /// </summary>
        public Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> CloneCombinedWallElementDependentData(
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> newDependentData = new Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>();
            foreach (KeyValuePair<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> objectDependentData in dependentData)
            {
                // An unmapped combined element is dropped with all its stages. A mapped one whose
                // stages all lack a mapping still appears with an empty inner dictionary.
                if (combinedWallElementMapping.ContainsKey(objectDependentData.Key))
                {
                    CombinedWallElement newCombinedWallElement = combinedWallElementMapping[objectDependentData.Key];
                    newDependentData.Add(newCombinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
                    foreach (KeyValuePair<Stage, CombinedWallElementStageDependentData> stageData in objectDependentData.Value)
                    {
                        Stage currentStage = stageData.Key;
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            newDependentData[newCombinedWallElement].Add(clonedStage, CloneCombinedWallElementStageDependentData(stageData.Value));
                        }

                    }
                }
            }

            return newDependentData;
        }

        /// <summary>
        /// Copy without remapping: the combined elements and stages stay the source objects, and
        /// only the stage data values are cloned.
        /// </summary>
        public Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> CloneCombinedWallElementDependentDataTO(
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> dependentData)
        {
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> newDependentData = new Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>();
            foreach (KeyValuePair<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> objectDependentData in dependentData)
            {
                newDependentData.Add(objectDependentData.Key, new Dictionary<Stage, CombinedWallElementStageDependentData>());
                foreach (KeyValuePair<Stage, CombinedWallElementStageDependentData> stageData in objectDependentData.Value)
                {
                    Stage currentStage = stageData.Key;
                    newDependentData[objectDependentData.Key].Add(currentStage, CloneCombinedWallElementStageDependentData(stageData.Value));
                }

            }
            // An empty input gives an empty dictionary. A null input throws when the foreach
            // begins.
            return newDependentData;
        }



        #endregion
        #endregion
    }
}
