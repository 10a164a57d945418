/*
 * Builds a per-layer soil summary for one construction stage. The summary holds the layer's base
 * soil plus four side-specific soils, built up from stage-dependent changes. CreateTO copies the
 * base soil and clears the resistance fields of the behaviour that soil does not use. It then
 * finds the layer's position in the stratigraphy and walks the design section's stages in order,
 * up to the requested one. For each stage it calls MergeTOProperty once per side: the first change
 * seen creates that side's soil, and later non-empty values are written over it, so the latest
 * stage that sets a value wins. CloneTO makes a separate copy of a finished summary.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Summary filled by CreateTO. Each of the four modified soils stays null for any side that no
    /// stage, up to the requested one, changed.
    /// </summary>
    public class SoilLayerSummaryTO
    {
        #region Properties

        public SoilTO Soil { get; set; }

        /// <summary>
        /// Filled from each stage's ModifiedSoilLeftDrive, so on this side uphill corresponds to
        /// drive.
        /// </summary>
        public SoilTO ModifiedLeftUphillSoil { get; set; }

        /// <summary>
        /// Filled from ModifiedSoilLeftResistant, so on this side downhill corresponds to
        /// resistant.
        /// </summary>
        public SoilTO ModifiedLeftDownhillSoil { get; set; }

        /// <summary>
        /// Filled from ModifiedSoilRightDrive.
        /// </summary>
        public SoilTO ModifiedRightUphillSoil { get; set; }

        /// <summary>
        /// Filled from ModifiedSoilRightResistant.
        /// </summary>
        public SoilTO ModifiedRightDownhillSoil { get; set; }

        /// <summary>
        /// CreateTO builds this from the base soil's image file name, but takes the colour from the
        /// model soil rather than from the transfer object.
        /// </summary>
        public SoilImageTO SoilImage { get; set; }

        /// <summary>
        /// CreateTO never sets this and CloneTO does not copy it, so it stays false unless a caller
        /// sets it.
        /// </summary>
        public bool ShowOnlyName { get; set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Merges changes from the first stage of stage.Parent through stage itself.
        /// stageDependentData needs an entry for each of those stages. Each entry's list is read at
        /// the layer's position in the stratigraphy, so it must be ordered like
        /// Stratigraphy.SoilLayers.
        /// </summary>
        public static SoilLayerSummaryTO CreateTO(SoilLayer originalSoilLayer,
                                                  Dictionary<Stage, List<SoilLayerStageDependentData>> stageDependentData,
                                                  Stage stage)
        {
            DesignSection designSection = stage.Parent;


            SoilLayerSummaryTO newSoilLayerSummaryTO = new SoilLayerSummaryTO();
            // Only the base soil is filtered by behaviour. The modified side soils keep whatever
            // resistance fields their stages supplied.
            newSoilLayerSummaryTO.Soil = SoilTO.CreateTO(originalSoilLayer.Soil);
            if (newSoilLayerSummaryTO.Soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                // A clay soil keeps its clay resistances and drops the Mohr-Coulomb cohesion and
                // friction angle.
                newSoilLayerSummaryTO.Soil.ResistanceMohrCoulombC = null;
                newSoilLayerSummaryTO.Soil.ResistanceMohrCoulombFi = null;
            }
            else
            {
                // Any behaviour other than clay drops the six clay-specific resistances instead.
                newSoilLayerSummaryTO.Soil.ResistanceClayFiCV = null;
                newSoilLayerSummaryTO.Soil.ResistanceClayFiP = null;
                newSoilLayerSummaryTO.Soil.ResistanceClaySu = null;
                newSoilLayerSummaryTO.Soil.ResistanceClaySuGradient = null;
                newSoilLayerSummaryTO.Soil.ResistanceClayAppCohe = null;
                newSoilLayerSummaryTO.Soil.ResistanceClayAppCoheGradient = null;
            }


            // Position of the layer in the stratigraphy, found by Id, and used as the index into
            // every stage's data list. For example, the third layer gives index 2.
            int index = 0;
            foreach (SoilLayer j in designSection.Stratigraphy.SoilLayers)
            {
                if (j.Id == originalSoilLayer.Id)
                    break;

                index++;
            }


            // Stages are visited in list order, so a value set in an earlier stage persists until
            // a later stage supplies a non-empty replacement.
            foreach (Stage s in designSection.StageList)
            {
                SoilLayerStageDependentData d = stageDependentData[s].ElementAt(index);

                // MergeTOProperty returns null when this stage has no modified soil for the side,
                // and the value built so far is then kept. Otherwise it returns either a new TO or
                // the same instance, updated in place.
                SoilTO newModifiedLeftDownhillSoil = MergeTOProperty(newSoilLayerSummaryTO.ModifiedLeftDownhillSoil, d.ModifiedSoilLeftResistant);
                if (newModifiedLeftDownhillSoil != null)
                    newSoilLayerSummaryTO.ModifiedLeftDownhillSoil = newModifiedLeftDownhillSoil;


                SoilTO newModifiedLeftUphillSoil = MergeTOProperty(newSoilLayerSummaryTO.ModifiedLeftUphillSoil, d.ModifiedSoilLeftDrive);
                if (newModifiedLeftUphillSoil != null)
                    newSoilLayerSummaryTO.ModifiedLeftUphillSoil = newModifiedLeftUphillSoil;

                SoilTO newModifiedRightDownhillSoil = MergeTOProperty(newSoilLayerSummaryTO.ModifiedRightDownhillSoil, d.ModifiedSoilRightResistant);
                if (newModifiedRightDownhillSoil != null)
                    newSoilLayerSummaryTO.ModifiedRightDownhillSoil = newModifiedRightDownhillSoil;


                SoilTO newModifiedRightUphillSoil = MergeTOProperty(newSoilLayerSummaryTO.ModifiedRightUphillSoil, d.ModifiedSoilRightDrive);
                if (newModifiedRightUphillSoil != null)
                    newSoilLayerSummaryTO.ModifiedRightUphillSoil = newModifiedRightUphillSoil;



                // Stopping after the requested stage leaves out later stages. If stage is not in
                // the list, every stage is merged.
                if (stage.Id == s.Id)
                    break;
            }


            // Needs the copied soil's SoilImageTO to be non-null. A new SoilImageTO is created
            // rather than reusing the soil's one.
            newSoilLayerSummaryTO.SoilImage = new SoilImageTO(newSoilLayerSummaryTO.Soil.SoilImageTO.FileName);
            newSoilLayerSummaryTO.SoilImage.GraphicsColor = originalSoilLayer.Soil.GraphicsColor;

            return newSoilLayerSummaryTO;
        }


        /// <summary>
        /// Makes a copy whose five soils come from SoilTO.Clone and whose image is a new instance,
        /// so edits to the copy's image do not reach the source.
        /// </summary>
        public static SoilLayerSummaryTO CloneTO(SoilLayerSummaryTO soilLayerSummaryTO)
        {
            SoilLayerSummaryTO newSoilLayerSummaryTO = new SoilLayerSummaryTO();
            newSoilLayerSummaryTO.ModifiedLeftDownhillSoil = SoilTO.Clone(soilLayerSummaryTO.ModifiedLeftDownhillSoil, false);
            newSoilLayerSummaryTO.ModifiedLeftUphillSoil = SoilTO.Clone(soilLayerSummaryTO.ModifiedLeftUphillSoil, false);
            newSoilLayerSummaryTO.ModifiedRightDownhillSoil = SoilTO.Clone(soilLayerSummaryTO.ModifiedRightDownhillSoil, false);
            newSoilLayerSummaryTO.ModifiedRightUphillSoil = SoilTO.Clone(soilLayerSummaryTO.ModifiedRightUphillSoil, false);
            newSoilLayerSummaryTO.Soil = SoilTO.Clone(soilLayerSummaryTO.Soil, false);

            // A summary without an image gives a clone without one.
            if (soilLayerSummaryTO.SoilImage != null)
            {
                newSoilLayerSummaryTO.SoilImage = new SoilImageTO(soilLayerSummaryTO.SoilImage.FileName);
                newSoilLayerSummaryTO.SoilImage.GraphicsColor = soilLayerSummaryTO.SoilImage.GraphicsColor;
            }

            return newSoilLayerSummaryTO;
        }

        /// <summary>
        /// Merges one side's soil for one stage. A null stage soil means no change and returns
        /// null. If no soil has been built yet, the whole stage soil is converted by
        /// SoilTO.CreateTO. Otherwise the existing TO itself is changed and returned, so each
        /// assignment below changes the summary's side soil directly.
        /// </summary>
        private static SoilTO MergeTOProperty(SoilTO currentSoilTO, Soil dependendDataSoil)
        {
            if (dependendDataSoil == null)
                return null;

            SoilTO newSoilTO = currentSoilTO;
            if (newSoilTO == null)
                newSoilTO = SoilTO.CreateTO(dependendDataSoil);
            else
            {
                // Behaviour is switched only to a defined value that differs from the current one;
                // UNDEFINED in a stage leaves the current behaviour alone. Clay behaviour follows
                // the same rule.
                if (dependendDataSoil.Behaviour != currentSoilTO.Behaviour &&
                    dependendDataSoil.Behaviour != SoilBehaviourEnum.UNDEFINED)
                    newSoilTO.Behaviour = dependendDataSoil.Behaviour;

                if (dependendDataSoil.ClayBehaviour != currentSoilTO.ClayBehaviour &&
                    dependendDataSoil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
                    newSoilTO.ClayBehaviour = dependendDataSoil.ClayBehaviour;

                // Each quantity below is overwritten only when the stage supplies both the
                // quantity object and its Value, and the copy constructor gives the TO its own
                // instance. For example, if stage 1 sets Eu and stage 2 carries Eu with a null
                // Value, the summary keeps stage 1's Eu.
                if (dependendDataSoil.ElasticConstantEu != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ElasticConstantEu.Value != null)
                        newSoilTO.ElasticConstantEu = new PhysicalPressure(dependendDataSoil.ElasticConstantEu);
                }

                if (dependendDataSoil.ElasticConstantEur != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ElasticConstantEur.Value != null)
                        newSoilTO.ElasticConstantEur = new PhysicalPressure(dependendDataSoil.ElasticConstantEur);
                }


                if (dependendDataSoil.ElasticConstantEvc != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ElasticConstantEvc.Value != null)
                        newSoilTO.ElasticConstantEvc = new PhysicalPressure(dependendDataSoil.ElasticConstantEvc);
                }


                if (dependendDataSoil.ElasticStiffnessMultiplier != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ElasticStiffnessMultiplier.Value != null)
                        newSoilTO.ElasticStiffnessMultiplier = new PhysicalPure(dependendDataSoil.ElasticStiffnessMultiplier);
                }


                if (dependendDataSoil.PermeabilityKx != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.PermeabilityKx.Value != null)
                        newSoilTO.PermeabilityKx = new PhysicalPermeabilityCoefficient(dependendDataSoil.PermeabilityKx);
                }


                if (dependendDataSoil.PermeabilityKz != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.PermeabilityKz.Value != null)
                        newSoilTO.PermeabilityKz = new PhysicalPermeabilityCoefficient(dependendDataSoil.PermeabilityKz);
                }


                if (dependendDataSoil.ResistanceClayFiCV != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayFiCV.Value != null)
                        newSoilTO.ResistanceClayFiCV = new PhysicalAngle(dependendDataSoil.ResistanceClayFiCV);
                }


                if (dependendDataSoil.ResistanceClayFiP != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayFiP.Value != null)
                        newSoilTO.ResistanceClayFiP = new PhysicalAngle(dependendDataSoil.ResistanceClayFiP);
                }


                if (dependendDataSoil.ResistanceCLAYMohrCoulombC != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceCLAYMohrCoulombC.Value != null)
                        newSoilTO.ResistanceCLAYMohrCoulombC = new PhysicalPressure(dependendDataSoil.ResistanceCLAYMohrCoulombC);
                }


                if (dependendDataSoil.ResistanceCLAYMohrCoulombFi != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceCLAYMohrCoulombFi.Value != null)
                        newSoilTO.ResistanceCLAYMohrCoulombFi = new PhysicalAngle(dependendDataSoil.ResistanceCLAYMohrCoulombFi);
                }


                if (dependendDataSoil.ResistanceClaySu != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClaySu.Value != null)
                        newSoilTO.ResistanceClaySu = new PhysicalPressure(dependendDataSoil.ResistanceClaySu);
                }


                if (dependendDataSoil.ResistanceClaySuGradient != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClaySuGradient.Value != null)
                        newSoilTO.ResistanceClaySuGradient = new PhysicalUnitWeight(dependendDataSoil.ResistanceClaySuGradient);
                }


                if (dependendDataSoil.ResistanceClayAppCohe != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayAppCohe.Value != null)
                        newSoilTO.ResistanceClayAppCohe = new PhysicalPressure(dependendDataSoil.ResistanceClayAppCohe);
                }


                if (dependendDataSoil.ResistanceClayAppCoheGradient != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayAppCoheGradient.Value != null)
                        newSoilTO.ResistanceClayAppCoheGradient = new PhysicalUnitWeight(dependendDataSoil.ResistanceClayAppCoheGradient);
                }


                if (dependendDataSoil.ResistanceClayThrustKacv != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayThrustKacv.Value != null)
                        newSoilTO.ResistanceClayThrustKacv = new PhysicalPure(dependendDataSoil.ResistanceClayThrustKacv);
                }


                if (dependendDataSoil.ResistanceClayThrustKap != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayThrustKap.Value != null)
                        newSoilTO.ResistanceClayThrustKap = new PhysicalPure(dependendDataSoil.ResistanceClayThrustKap);
                }


                if (dependendDataSoil.ResistanceClayThrustKpcv != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayThrustKpcv.Value != null)
                        newSoilTO.ResistanceClayThrustKpcv = new PhysicalPure(dependendDataSoil.ResistanceClayThrustKpcv);
                }


                if (dependendDataSoil.ResistanceClayThrustKpp != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceClayThrustKpp.Value != null)
                        newSoilTO.ResistanceClayThrustKpp = new PhysicalPure(dependendDataSoil.ResistanceClayThrustKpp);
                }


                // The plain Mohr-Coulomb cohesion and friction angle are merged apart from the
                // CLAY-prefixed pair above, each by the same non-empty rule.
                if (dependendDataSoil.ResistanceMohrCoulombC != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceMohrCoulombC.Value != null)
                        newSoilTO.ResistanceMohrCoulombC = new PhysicalPressure(dependendDataSoil.ResistanceMohrCoulombC);
                }


                if (dependendDataSoil.ResistanceWallAdhesion != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceWallAdhesion.Value != null)
                        newSoilTO.ResistanceWallAdhesion = new PhysicalPressure(dependendDataSoil.ResistanceWallAdhesion);
                }


                if (dependendDataSoil.Alpha_up != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.Alpha_up.Value != null)
                        newSoilTO.Alpha_up = new PhysicalPure(dependendDataSoil.Alpha_up);
                }


                if (dependendDataSoil.Alpha_down != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.Alpha_down.Value != null)
                        newSoilTO.Alpha_down = new PhysicalPure(dependendDataSoil.Alpha_down);
                }


                if (dependendDataSoil.ResistanceMohrCoulombFi != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceMohrCoulombFi.Value != null)
                        newSoilTO.ResistanceMohrCoulombFi = new PhysicalAngle(dependendDataSoil.ResistanceMohrCoulombFi);
                }


                if (dependendDataSoil.ResistanceMohrCoulombKa != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceMohrCoulombKa.Value != null)
                        newSoilTO.ResistanceMohrCoulombKa = new PhysicalPure(dependendDataSoil.ResistanceMohrCoulombKa);
                }


                if (dependendDataSoil.ResistanceMohrCoulombKp != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistanceMohrCoulombKp.Value != null)
                        newSoilTO.ResistanceMohrCoulombKp = new PhysicalPure(dependendDataSoil.ResistanceMohrCoulombKp);
                }


                if (dependendDataSoil.ResistancePlaneFrictionAngle != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.ResistancePlaneFrictionAngle.Value != null)
                        newSoilTO.ResistancePlaneFrictionAngle = new PhysicalAngle(dependendDataSoil.ResistancePlaneFrictionAngle);
                }


                if (dependendDataSoil.UnitWeightGammaDry != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.UnitWeightGammaDry.Value != null)
                        newSoilTO.UnitWeightGammaDry = new PhysicalUnitWeight(dependendDataSoil.UnitWeightGammaDry);
                }


                if (dependendDataSoil.UnitWeightGammaSat != null)
                {
                    // gli altri stage usano la proprietà del SoilTO principale
                    if (dependendDataSoil.UnitWeightGammaSat.Value != null)
                        newSoilTO.UnitWeightGammaSat = new PhysicalUnitWeight(dependendDataSoil.UnitWeightGammaSat);
                }
            }


            // When currentSoilTO was non-null this is that same instance, so the caller's
            // reassignment changes nothing further.
            return newSoilTO;
        }
        #endregion
    }
}
