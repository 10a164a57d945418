/*
 * Works out the soil strength values a wall sees at a given construction stage of its design
 * section. Downhill values are effective cohesion and undrained shear strength from the left or
 * right resistant modified soil; uphill values are undrained shear strength from the left or right
 * drive modified soil, as a single number or as a top value plus a depth gradient. Each getter
 * starts from the layer's base soil value and walks the section's stage list from the first stage
 * up to and including the requested one, so the latest stage override wins. Only when no stage
 * supplied an override is the base value passed through the DesignAssumptionUtils factoring. The
 * wall tilt helpers return a fixed vertical angle.
 */
namespace ParatiePlusModelAnalyzer
{
    using System;
    using ParatiePlusModel.Model.ModelObject;
    using ParatiePlusModel.Model.PhysicalQuantities;

    using ParatiePlusModel;
    using ParatiePlusModel.Model;
    using ParatiePlusModel.Model.ModelObject;

    public static partial class SoilAnalyzer
    {  

        /// <summary>
        /// Returns the downhill effective cohesion for the layer at the given stage. It takes the
        /// ResistanceMohrCoulombC of the resistant modified soil on the wall's side, keeping the
        /// value from the last stage (up to the requested one) that set it. It falls back to the
        /// design-factored base cohesion when no stage overrides it.
        /// </summary>
        public static double GetDownhillEffectiveCohesionOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            // A missing base parameter, or one without a value, counts as zero cohesion. Zero
            // still goes through the design assumption later if nothing overrides it.
            double effectiveCohesion = soilLayer.Soil.ResistanceMohrCoulombC == null || soilLayer.Soil.ResistanceMohrCoulombC.Value == null ? 0 : soilLayer.Soil.ResistanceMohrCoulombC.Value.Value;
            bool isOverridden = false;

            DesignSection designSection = stage.Parent;
            // wallId holds the layer's position in the stratigraphy list. That position selects
            // the layer's entry in each stage's stage-dependent data.
            int wallId = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            // A layer that is not part of this section's stratigraphy gets its raw base value
            // back, without the design assumption applied.
            if (wallId == -1 || wallId > designSection.Stratigraphy.SoilLayers.Count)
            {
                return effectiveCohesion;
            }
            // StageList order is taken as construction order: overrides from later stages
            // overwrite those from earlier stages.
            foreach (Stage stageIter in designSection.StageList)
            {
                // Each stage visited must have stage-dependent data holding at least wallId + 1
                // entries, or this indexer fails.
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIter][wallId];
                // Only an override that actually carries a value replaces the running cohesion. An
                // override object whose value is empty leaves the earlier value in place.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value.HasValue)
                    {
                        effectiveCohesion = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value.Value;
                        isOverridden = true;
                    }
                }
                // The placement is a single value, so at most one of the left and right branches
                // applies per stage.
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC != null)
                {                    
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value.HasValue)
                    {
                        effectiveCohesion = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value.Value;
                        isOverridden = true;
                    }
                }
                // The requested stage's own overrides are applied before stopping. If the stage is
                // not in StageList, every stage is scanned and the last override in the whole list
                // is used.
                if (stageIter == stage)
                {
                    break;
                }
            }
            // Example: base c = 10 with stages S1, S2, S3. An S2 left resistant override of 5,
            // with S3 requested, gives 5 unfactored. With no override anywhere, 10 is factored
            // instead.
            if (!isOverridden)
            {
                effectiveCohesion = DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(effectiveCohesion, designAssumption);
            }
            return effectiveCohesion;
        }

        /// <summary>
        /// Returns the uphill undrained shear strength (ResistanceClaySu) for the layer at the
        /// given stage. The uphill side reads the drive modified soils, not the resistant ones. The
        /// stage walk and the rule of factoring only when nothing was overridden follow the
        /// cohesion getter.
        /// </summary>
        public static double GetUphillUndrainedShearStrengthOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            // A null base Su, or one with no value, defaults to zero.
            double undrainedShearStrength = soilLayer.Soil.ResistanceClaySu == null || soilLayer.Soil.ResistanceClaySu.Value == null ? 0 : soilLayer.Soil.ResistanceClaySu.Value.Value;
            bool isOverridden = false;

            DesignSection designSection = stage.Parent;
            int wallId = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            // An unmatched layer returns the raw base Su without the design assumption.
            if (wallId == -1 || wallId > designSection.Stratigraphy.SoilLayers.Count)
            {
                return undrainedShearStrength;
            }
            foreach (Stage stageIter in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIter][wallId];
                // On a left wall the left drive soil's Su replaces the running value when it holds
                // a number. A right wall uses the right drive soil.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu.Value.Value;
                        isOverridden = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu.Value.Value;
                        isOverridden = true;
                    }
                }
                // Stops after applying the requested stage's overrides, so stages after it have no
                // effect.
                if (stageIter == stage)
                {
                    break;
                }
            }
            // The design assumption applies only to the base value. An override from any earlier
            // or current stage is returned as entered.
            if (!isOverridden)
            {
                undrainedShearStrength = DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength, designAssumption);
            }
            return undrainedShearStrength;
        }

        /// <summary>
        /// Returns the downhill undrained shear strength for the layer at the given stage. It has
        /// the same structure as the uphill variant but reads the resistant modified soils on the
        /// wall's side.
        /// </summary>
        public static double GetDownhillUndrainedShearStrengthOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            double undrainedShearStrength = soilLayer.Soil.ResistanceClaySu == null || soilLayer.Soil.ResistanceClaySu.Value == null ? 0 : soilLayer.Soil.ResistanceClaySu.Value.Value;
            bool isOverridden = false;

            DesignSection designSection = stage.Parent;
            int wallId = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            // The layer's position in the stratigraphy drives the lookup. A layer that cannot be
            // found returns the unfactored base value.
            if (wallId == -1 || wallId > designSection.Stratigraphy.SoilLayers.Count)
            {
                return undrainedShearStrength;
            }
            foreach (Stage stageIter in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIter][wallId];
                // Left placement reads the left resistant soil. A stage override applies only when
                // its Su holds a number.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu.Value.Value;
                        isOverridden = true;
                    }
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu.Value.Value;
                        isOverridden = true;
                    }
                }
                // The loop ends on the requested stage, after its overrides have been applied.
                if (stageIter == stage)
                {
                    break;
                }
            }
            // Example: base Su = 40 and no stage overrides gives the factored 40. A stage override
            // of 30 gives exactly 30.
            if (!isOverridden)
            {
                undrainedShearStrength = DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength, designAssumption);
            }
            return undrainedShearStrength;
        }


        /// <summary>
        /// Returns the uphill undrained shear strength as a top value plus a depth gradient, built
        /// from the drive modified soils. Top value and gradient are overridden independently per
        /// stage, each keeping its latest valid value.
        /// </summary>
        public static VarUndrainedShearStrength GetUphillUndrainedVarShearStrengthOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            // Missing base values become zero-valued quantities, so the factoring step below can
            // read .Value.Value without a null check.
            var undrainedShearStrength =
                new VarUndrainedShearStrength
                {                    
                    TopValue = soilLayer.Soil.ResistanceClaySu == null || soilLayer.Soil.ResistanceClaySu.Value == null ? new PhysicalPressure(0) : soilLayer.Soil.ResistanceClaySu,
                    DepthGradient = soilLayer.Soil.ResistanceClaySuGradient == null || soilLayer.Soil.ResistanceClaySuGradient.Value == null ? new PhysicalUnitWeight(0) : soilLayer.Soil.ResistanceClaySuGradient,
                };
            // One flag covers both fields. An override of either the top value or the gradient
            // skips factoring for both.
            bool isOverridden = false;

            DesignSection designSection = stage.Parent;
            int wallId = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (wallId == -1 || wallId > designSection.Stratigraphy.SoilLayers.Count)
            {
                return undrainedShearStrength;
            }
            foreach (Stage stageIter in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIter][wallId];
                // Left and right are exclusive here through else-if. A null modified soil for the
                // wall's side skips that stage.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftDrive != null) 
                {
                    // Top value and gradient are checked separately: a stage may override one and
                    // leave the other at its earlier value.
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu.Value.HasValue)
                    {
                       undrainedShearStrength.TopValue = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySu;
                       isOverridden = true;
                    }
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySuGradient != null && soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySuGradient.Value.HasValue)
                    {
                        undrainedShearStrength.DepthGradient = soilLayerStageDependentData.ModifiedSoilLeftDrive.ResistanceClaySuGradient;
                        isOverridden = true;
                    }
                }
                else if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightDrive != null)
                {
                    // Same handling for a right-placed wall, reading the right drive soil.
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength.TopValue = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySu;
                        isOverridden = true;
                    }
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySuGradient != null && soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySuGradient.Value.HasValue)
                    {
                        undrainedShearStrength.DepthGradient = soilLayerStageDependentData.ModifiedSoilRightDrive.ResistanceClaySuGradient;
                        isOverridden = true;
                    }
                }
                // The requested stage is the last one whose overrides count.
                if (stageIter == stage)
                {
                    break;
                }
            }
            // Example: base top 20 and gradient 2 with a stage override of only the gradient to 3
            // returns top 20 and gradient 3, both unfactored.
            if (!isOverridden)
            {
                // Both parts are replaced with new quantity objects built from the factored
                // numbers. The gradient goes through the same Su factoring function as the top
                // value.
                undrainedShearStrength.TopValue = new PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength.TopValue.Value.Value, designAssumption));
                undrainedShearStrength.DepthGradient = new PhysicalUnitWeight(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength.DepthGradient.Value.Value, designAssumption));
            }
            return undrainedShearStrength;
        }

        /// <summary>
        /// Downhill counterpart of the variable-strength getter: it reads the resistant modified
        /// soils on the wall's side and follows the same override and factoring rules.
        /// </summary>
        public static VarUndrainedShearStrength GetDownhillUndrainedVarShearStrengthOnWallForStage(Stage stage, Wall wall, SoilLayer soilLayer, DesignAssumption designAssumption)
        {
            VarUndrainedShearStrength undrainedShearStrength =
              new VarUndrainedShearStrength
              {
                  TopValue = soilLayer.Soil.ResistanceClaySu == null || soilLayer.Soil.ResistanceClaySu.Value == null ? new PhysicalPressure(0) : soilLayer.Soil.ResistanceClaySu,
                  DepthGradient = soilLayer.Soil.ResistanceClaySuGradient == null || soilLayer.Soil.ResistanceClaySuGradient.Value == null ? new PhysicalUnitWeight(0) : soilLayer.Soil.ResistanceClaySuGradient,
              };
            // One flag is shared by the top value and the gradient: any override of either leaves
            // the whole result unfactored.
            bool isOverridden = false;

            DesignSection designSection = stage.Parent;
            int wallId = designSection.Stratigraphy.SoilLayers.IndexOf(soilLayer);
            if (wallId == -1 || wallId > designSection.Stratigraphy.SoilLayers.Count)
            {
                return undrainedShearStrength;
            }
            foreach (Stage stageIter in designSection.StageList)
            {
                SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stageIter][wallId];
                // A left wall with a left resistant soil for this stage checks each field on its
                // own.
                if (wall.WallPlacement == WallPlacementEnum.LEFT && soilLayerStageDependentData.ModifiedSoilLeftResistant != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength.TopValue = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySu;
                        isOverridden = true;
                    }
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySuGradient != null && soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySuGradient.Value.HasValue)
                    {
                        undrainedShearStrength.DepthGradient = soilLayerStageDependentData.ModifiedSoilLeftResistant.ResistanceClaySuGradient;
                        isOverridden = true;
                    }
                }
                else if (wall.WallPlacement == WallPlacementEnum.RIGHT && soilLayerStageDependentData.ModifiedSoilRightResistant != null)
                {
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu.Value.HasValue)
                    {
                        undrainedShearStrength.TopValue = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySu;
                        isOverridden = true;
                    }
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySuGradient != null && soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySuGradient.Value.HasValue)
                    {
                        undrainedShearStrength.DepthGradient = soilLayerStageDependentData.ModifiedSoilRightResistant.ResistanceClaySuGradient;
                        isOverridden = true;
                    }
                }
                // Overrides from stages after the requested one are not reached.
                if (stageIter == stage)
                {
                    break;
                }
            }
            // Factoring runs only on base values that no stage replaced. Zero defaults pass
            // through it as well.
            if (!isOverridden)
            {
                undrainedShearStrength.TopValue = new PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength.TopValue.Value.Value, designAssumption));
                undrainedShearStrength.DepthGradient = new PhysicalUnitWeight(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(undrainedShearStrength.DepthGradient.Value.Value, designAssumption));
            }
            return undrainedShearStrength;
        }

        /// <summary>
        /// Returns 90 degrees for any wall and either side, treating every wall face as vertical.
        /// </summary>
        public static double GetWallTiltInDegrees(Wall wall, bool isDriveSide)
        {
            return 90; //All wall slopes are vertical
        }

        /// <summary>
        /// Radian form of the same fixed vertical tilt, π/2, regardless of wall or side.
        /// </summary>
        public static double GetWallTiltInRadians(Wall wall, bool isDriveSide)
        {
            return Math.PI/2; //All wall slopes are vertical
        }
    }
}
