/*
 * Keeps per-stage overrides of a soil layer's parameters. Each design section stores them in rows,
 * one per layer, and every row has four slots: left or right side, crossed with the driving or
 * resistant zone. Edits enter through the two AddSoilLayerStageDependentData overloads, which use
 * SetModifiedSoil to merge only the changed parameters into the slot's current override, while
 * Restore, Remove and RemoveAll write or clear slots directly. The four SetPreviousSoil methods
 * read the overrides back and rebuild, one parameter at a time, the soil a stage inherits from
 * earlier stages. Rows and stages are located by StageIndex and LayerIndex, which match by Id, so
 * the order of the stored rows must follow the stratigraphy's layer order. Single-slot writes
 * notify listeners through the weak-reference messenger, and LaunchEvent sends a notice with no
 * payload.
 */
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Messaging;
using log4net;

namespace ParatiePlus.Service.Core.Impl;

/// <summary>
/// Holds no instance state beyond the static logger. Every read and write reaches the model either
/// through ServiceLocator.MainModelService or through the Parent of the stage passed in, so the
/// data changed here is the data other services see.
/// </summary>
public class SoilLayerService : ISoilLayerService
{
    /// <summary>
    /// A single log4net logger, named after this type and shared by every instance. The Debug calls
    /// below record which side and zone an edit reached and each event that is sent, and they
    /// produce output only when Debug is enabled for this logger.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerService));

    /// <summary>
    /// Searches every stratigraphy for the first layer with this Id. Returns null when none
    /// matches.
    /// </summary>
    public SoilLayer GetSoilLayerById(int id)
    {
        // Stratigraphies are visited in the order GetStratigraphies returns them, and the layers
        // of each in their stored order. If two layers in different stratigraphies share an Id,
        // the one met first is returned.
        foreach (Stratigraphy stratigraphy in ServiceLocator.MainModelService.GetStratigraphies())
        {
            foreach (SoilLayer soilL in stratigraphy.SoilLayers)
            {
                if (soilL.Id == id)
                    return soilL;
            }
        }

        // An empty model and an Id found nowhere both end here, so callers must check for null
        // before using the returned layer.
        return null;
    }

    /// <summary>
    /// Records an edit to one layer in one stage, for the side selected by left and the zone
    /// selected by drive. The comparison is made by content against previousSoil, which is the soil
    /// inherited from earlier stages. An edit that brings the soil back to that state drops the
    /// override instead of storing an empty one.
    /// </summary>
    public void AddSoilLayerStageDependentData(SoilLayer soilLayer, Soil originalSoil, Soil newSoil, Soil previousSoil, Stage stage, bool left, bool drive)
    {
        // The soils are compared through transfer objects, so the check uses parameter values and
        // not object identity.
        SoilTO prevSoilTO = SoilTO.CreateTO(previousSoil);
        // The inherited soil and the edited soil are turned into transfer objects here so that the
        // equality test below is made on their parameter values.
        SoilTO newSoilTO = SoilTO.CreateTO(newSoil);
        SoilTO originalSoilTO = SoilTO.CreateTO(originalSoil);

        //Se i due terreni sono diversi creo la modifica
        if (!prevSoilTO.EqualsByContent(newSoilTO))
        {
            // The position of the layer in the design section's stratigraphy picks the row in the
            // per-stage data list. The rows must stay in the same order as the SoilLayers
            // collection. If no Id matches, the index ends on the last layer.
            int index = -1;

            // Unlike LayerIndex, which asks the model service for the layer's stratigraphy, this
            // walks the stratigraphy of the stage's own design section. Example: for layers with
            // Ids 7, 9 and 12 and an edited layer with Id 9, index becomes 0 at layer 7 and 1 at
            // layer 9, and the loop stops at 1.
            foreach (SoilLayer sl in stage.Parent.Stratigraphy.SoilLayers)
            {
                // The index is raised before the Id test, so at the break it already holds the
                // position of sl. Starting from -1 makes the first layer 0.
                index++;
                if (soilLayer.Id == sl.Id)
                    break;
            }

            // left and drive together pick one of the row's four slots. The equality test above is
            // made against previousSoil, so it reflects this slot's state only when previousSoil
            // was built for the same side and zone, as each SetPreviousSoil method builds it for
            // its own slot.
            if (left)
            {                
                if (drive)
                {
                    logger.Debug("Modifica sinistra-monte");
                    // The current override is passed in and the merged result is stored back, so
                    // earlier edits to other parameters in this stage are kept.
                    stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftDrive = SetModifiedSoil(originalSoil, newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftDrive, previousSoil);                    
                }
                else
                {
                    logger.Debug("Modifica sinistra-valle");
                    // The same merge as the left-drive branch, applied to the left resistant slot.
                    // The other three slots of the row are not touched.
                    stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftResistant = SetModifiedSoil(originalSoil, newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftResistant, previousSoil);
                }
            }
            else
            {                
                if (drive)
                {
                    logger.Debug("Modifica destra-monte");
                    // The stored override is read before SetModifiedSoil runs, and the result
                    // overwrites it. The read and the write must therefore name the same row and
                    // slot, or one slot's history would be merged into another.
                    stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightDrive = SetModifiedSoil(originalSoil, newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightDrive,previousSoil);
                }
                else
                {
                    logger.Debug("Modifica destra-valle");
                    // Worked case for this slot: original cohesion 10, inherited cohesion 12, new
                    // cohesion 15, and no stored override. SetModifiedSoil starts from an empty
                    // Soil, and both of its passes copy cohesion 15, so the slot ends up holding
                    // only that parameter, provided the other parameters of newSoil match both
                    // bases.
                    stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightResistant = SetModifiedSoil(originalSoil, newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightResistant,previousSoil);
                }
            }

            // Listeners are told only when an override was written. The else branch sends its own
            // event through RemoveSoilLayerStageDependentData.
            logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
            // Send on the default WeakReferenceMessenger runs synchronously. Every recipient
            // registered for Event<SoilLayer> has handled the MODIFY message before this method
            // returns.
            WeakReferenceMessenger.Default.Send(new Event<SoilLayer>(EventType.MODIFY, soilLayer));

        }
        else
        {
            // No difference from the inherited soil means this stage has no override for this side
            // and zone, so any stored one is cleared.
            RemoveSoilLayerStageDependentData(soilLayer, stage, left, drive);
        }
        
    }
    
    /// <summary>
    /// An overload that takes a soil whose unset parameters are null. Every parameter that is
    /// present counts as a change, because the comparison base below is a new Soil.
    /// </summary>
    public void AddSoilLayerStageDependentData(SoilLayer soilLayer, Soil newSoil, Stage stage, bool left, bool drive)
    {
        // Clay-only parameters are cleared when the layer's base soil is not clay. This keeps them
        // from being stored as overrides on a non-clay layer. newSoil is changed in place.
        if(soilLayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
        {
            // The test above reads the layer's base soil, not newSoil, so a non-clay layer loses
            // its clay fields even if newSoil claims clay behaviour. UNDEFINED is the value
            // SoilNull and the SetPreviousSoil scans treat as unset, so after this line clay
            // behaviour neither keeps newSoil from counting as empty nor passes on to later
            // stages.
            newSoil.ClayBehaviour = SoilClayBehaviourEnum.UNDEFINED;
            // Each parameter keeps its object and only its Value is set to null. A null Value is
            // the unset state that SoilNull, SetModifiedSoil's comparisons and the SetPreviousSoil
            // scans all recognise.
            newSoil.ResistanceClayFiCV.Value = null;
            newSoil.ResistanceClayFiP.Value = null;
            newSoil.ResistanceClaySu.Value = null;
            newSoil.ResistanceClaySuGradient.Value = null;
            newSoil.ResistanceClayThrustKacv.Value = null;
            newSoil.ResistanceClayThrustKap.Value = null;
            newSoil.ResistanceClayThrustKpcv.Value = null;
            newSoil.ResistanceClayThrustKpp.Value = null;
            // Eu is cleared together with the clay strength and thrust values, so this overload
            // cannot store an Eu override on a non-clay layer.
            newSoil.ElasticConstantEu.Value = null;
            newSoil.ResistanceClayAppCohe.Value = null;
            newSoil.ResistanceClayAppCoheGradient.Value = null;
        }

        // An all-empty soil would create an override that changes nothing, so nothing is written
        // and no event is sent in that case.
        if(!SoilNull(newSoil))
        {
            // indexStage is computed here but the stage row is looked up by key.
            int indexStage = StageIndex(stage);
            // The row comes from LayerIndex, which uses the layer's own stratigraphy, while the
            // first overload walks the stratigraphy of stage.Parent. Both must give the same
            // position for the write to land on the intended row.
            int indexLayer = LayerIndex(soilLayer);
            // Example: newSoil has only a friction angle of 30 set, and the slot already holds a
            // cohesion override of 5. The stored override is copied and friction 30 is added
            // because it differs from the blank base. Cohesion 5 stays, as long as the blank base
            // and newSoil compare equal on cohesion, so the slot ends up holding both values.
            if (left)
            {
                if (drive)
                {
                    logger.Debug("Modifica sinistra-monte");
                    // A blank Soil as oldSoil means every non-empty field of newSoil differs, and
                    // no previous soil is passed, so only the first pass of SetModifiedSoil runs.
                    stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilLeftDrive = SetModifiedSoil(new Soil(), newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilLeftDrive, null);
                }
                else
                {
                    logger.Debug("Modifica sinistra-monte");
                    stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilLeftResistant = SetModifiedSoil(new Soil(), newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilLeftResistant, null);
                }
            }
            else
            {
                if (drive)
                {
                    logger.Debug("Modifica sinistra-monte");
                    stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilRightDrive = SetModifiedSoil(new Soil(), newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilRightDrive, null);
                }
                else
                {
                    logger.Debug("Modifica sinistra-monte");
                    // This overload sends no MODIFY event on either path. Listeners learn of the
                    // change only if the caller sends a notice afterwards, for example through
                    // LaunchEvent.
                    stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilRightResistant = SetModifiedSoil(new Soil(), newSoil, stage.Parent.StageSoilLayerStageDependentData[stage][indexLayer].ModifiedSoilRightResistant, null);
                }
            }
        }
        
    }
    /// <summary>
    /// Returns the merged override without storing it. The first pass copies every parameter in
    /// which newSoil differs from oldSoil. When prevSoil is given, a second pass also copies every
    /// parameter in which newSoil differs from prevSoil, so the result carries the union of both
    /// sets, and any parameter in neither set keeps the value it had in the copied modSoil.
    /// Example: old cohesion 10, inherited cohesion 12, new cohesion 10; the first pass sees no
    /// change, the second copies 10, and the override records 10.
    /// </summary>
    public Soil SetModifiedSoil(Soil oldSoil, Soil newSoil, Soil modSoil, Soil? prevSoil = null)
    {
        // The stored override goes through a transfer-object round trip, so the parameter objects
        // assigned below go into a fresh Soil, not into the one currently held by the stage data.
        // Without the copy, a rejected edit would already have changed the stored override.
        Soil soil = modSoil == null ? new Soil() : SoilTO.CreateMO(SoilTO.CreateTO(modSoil));

        //Se il suolo precedente e quello nuovo presentano un unico parametro differente
        if (oldSoil.ClayBehaviour != newSoil.ClayBehaviour)
        {
            // ClayBehaviour is an enum, so it is compared with != rather than EqualsByContent.
            // Every other parameter below is compared with EqualsByContent on its parameter
            // object.
            soil.ClayBehaviour = newSoil.ClayBehaviour;
        }
        // Each test reads one parameter and writes only that field of soil, so the order of these
        // blocks has no effect on the result.
        if (!oldSoil.ElasticConstantEu.EqualsByContent(newSoil.ElasticConstantEu))
        {
            soil.ElasticConstantEu = newSoil.ElasticConstantEu;
        }
        // The stiffness multiplier takes the same path as every other numeric parameter: it is
        // copied only when its content differs, so an unchanged multiplier keeps whatever the
        // stored override already had.
        if (!oldSoil.ElasticStiffnessMultiplier.EqualsByContent(newSoil.ElasticStiffnessMultiplier))
        {
            soil.ElasticStiffnessMultiplier = newSoil.ElasticStiffnessMultiplier;
        }
        if (!oldSoil.ElasticWinklerKu.EqualsByContent(newSoil.ElasticWinklerKu))
        {
            soil.ElasticWinklerKu = newSoil.ElasticWinklerKu;
        }
        if (!oldSoil.PermeabilityKx.EqualsByContent(newSoil.PermeabilityKx))
        {
            soil.PermeabilityKx = newSoil.PermeabilityKx;
        }
        if (!oldSoil.PermeabilityKz.EqualsByContent(newSoil.PermeabilityKz))
        {
            soil.PermeabilityKz = newSoil.PermeabilityKz;
        }
        // The clay parameters are compared whatever the layer's behaviour. The clay filter exists
        // only in the second AddSoilLayerStageDependentData overload, so the first overload can
        // store clay overrides on a non-clay layer when they differ.
        if (!oldSoil.ResistanceClayFiCV.EqualsByContent(newSoil.ResistanceClayFiCV))
        {
            soil.ResistanceClayFiCV = newSoil.ResistanceClayFiCV;
        }
        if (!oldSoil.ResistanceClayFiP.EqualsByContent(newSoil.ResistanceClayFiP))
        {
            soil.ResistanceClayFiP = newSoil.ResistanceClayFiP;
        }
        if (!oldSoil.ResistanceClaySu.EqualsByContent(newSoil.ResistanceClaySu))
        {
            soil.ResistanceClaySu = newSoil.ResistanceClaySu;
        }
        if (!oldSoil.ResistanceClaySuGradient.EqualsByContent(newSoil.ResistanceClaySuGradient))
        {
            soil.ResistanceClaySuGradient = newSoil.ResistanceClaySuGradient;
        }
        if (!oldSoil.ResistanceClayAppCohe.EqualsByContent(newSoil.ResistanceClayAppCohe))
        {
            soil.ResistanceClayAppCohe = newSoil.ResistanceClayAppCohe;
        }
        if (!oldSoil.ResistanceClayAppCoheGradient.EqualsByContent(newSoil.ResistanceClayAppCoheGradient))
        {
            soil.ResistanceClayAppCoheGradient = newSoil.ResistanceClayAppCoheGradient;
        }
        if (!oldSoil.ResistanceClayThrustKacv.EqualsByContent(newSoil.ResistanceClayThrustKacv))
        {
            soil.ResistanceClayThrustKacv = newSoil.ResistanceClayThrustKacv;
        }
        if (!oldSoil.ResistanceClayThrustKap.EqualsByContent(newSoil.ResistanceClayThrustKap))
        {
            soil.ResistanceClayThrustKap = newSoil.ResistanceClayThrustKap;
        }
        if (!oldSoil.ResistanceClayThrustKpcv.EqualsByContent(newSoil.ResistanceClayThrustKpcv))
        {
            soil.ResistanceClayThrustKpcv = newSoil.ResistanceClayThrustKpcv;
        }
        if (!oldSoil.ResistanceClayThrustKpp.EqualsByContent(newSoil.ResistanceClayThrustKpp))
        {
            soil.ResistanceClayThrustKpp = newSoil.ResistanceClayThrustKpp;
        }
        if (!oldSoil.ResistanceMohrCoulombC.EqualsByContent(newSoil.ResistanceMohrCoulombC))
        {
            soil.ResistanceMohrCoulombC = newSoil.ResistanceMohrCoulombC;
        }
        if (!oldSoil.ResistanceWallAdhesion.EqualsByContent(newSoil.ResistanceWallAdhesion))
        {
            soil.ResistanceWallAdhesion = newSoil.ResistanceWallAdhesion;
        }
        // Alpha_up and Alpha_down are handled like every other nullable parameter, both here and
        // in SoilNull and the SetPreviousSoil scans.
        if (!oldSoil.Alpha_up.EqualsByContent(newSoil.Alpha_up))
        {
            soil.Alpha_up = newSoil.Alpha_up;
        }
        if (!oldSoil.Alpha_down.EqualsByContent(newSoil.Alpha_down))
        {
            soil.Alpha_down = newSoil.Alpha_down;
        }
        if (!oldSoil.ResistanceMohrCoulombFi.EqualsByContent(newSoil.ResistanceMohrCoulombFi))
        {
            soil.ResistanceMohrCoulombFi = newSoil.ResistanceMohrCoulombFi;
        }
        if (!oldSoil.ResistanceMohrCoulombKa.EqualsByContent(newSoil.ResistanceMohrCoulombKa))
        {
            soil.ResistanceMohrCoulombKa = newSoil.ResistanceMohrCoulombKa;
        }
        if (!oldSoil.ResistanceMohrCoulombKp.EqualsByContent(newSoil.ResistanceMohrCoulombKp))
        {
            soil.ResistanceMohrCoulombKp = newSoil.ResistanceMohrCoulombKp;
        }
        if (!oldSoil.UnitWeightGammaDry.EqualsByContent(newSoil.UnitWeightGammaDry))
        {
            // These blocks cover 25 parameters, the same set that SoilNull tests and each
            // SetPreviousSoil method scans. A parameter added to Soil has to be added in all of
            // these places, or it would be stored here without being inherited, or inherited
            // without counting as set.
            soil.UnitWeightGammaDry = newSoil.UnitWeightGammaDry;
        }
        if (!oldSoil.UnitWeightGammaSat.EqualsByContent(newSoil.UnitWeightGammaSat))
        {
            soil.UnitWeightGammaSat = newSoil.UnitWeightGammaSat;
        }

        //se è presente una modifica precedente fatta su parametri diversi quelli che la versione precedente non ha mai modificato
        //li setto a quelli che ho ottenuto dalla differenza tra i due terreni indicati prima
        if (prevSoil != null)
        {
            //se il suolo precedente e quello nuovo hanno valori diversi su più di un parametro
            if (prevSoil.ClayBehaviour != newSoil.ClayBehaviour)
            {
                // This second pass writes the same newSoil values as the first pass, so it never
                // undoes the first. It can only add parameters that equal oldSoil but differ from
                // the inherited soil.
                soil.ClayBehaviour = newSoil.ClayBehaviour;
            }
            // Example for this pass: Eu equal in oldSoil and newSoil at 20 but inherited as 25.
            // The first pass skips Eu, and this test copies 20, so the override pins Eu back to
            // the original value for this stage.
            if (!prevSoil.ElasticConstantEu.EqualsByContent(newSoil.ElasticConstantEu))
            {
                soil.ElasticConstantEu = newSoil.ElasticConstantEu;
            }
            if (!prevSoil.ElasticStiffnessMultiplier.EqualsByContent(newSoil.ElasticStiffnessMultiplier))
            {
                soil.ElasticStiffnessMultiplier = newSoil.ElasticStiffnessMultiplier;
            }
            if (!prevSoil.ElasticWinklerKu.EqualsByContent(newSoil.ElasticWinklerKu))
            {
                soil.ElasticWinklerKu = newSoil.ElasticWinklerKu;
            }
            if (!prevSoil.PermeabilityKx.EqualsByContent(newSoil.PermeabilityKx))
            {
                soil.PermeabilityKx = newSoil.PermeabilityKx;
            }
            if (!prevSoil.PermeabilityKz.EqualsByContent(newSoil.PermeabilityKz))
            {
                soil.PermeabilityKz = newSoil.PermeabilityKz;
            }
            if (!prevSoil.ResistanceClayFiCV.EqualsByContent(newSoil.ResistanceClayFiCV))
            {
                soil.ResistanceClayFiCV = newSoil.ResistanceClayFiCV;
            }
            if (!prevSoil.ResistanceClayFiP.EqualsByContent(newSoil.ResistanceClayFiP))
            {
                soil.ResistanceClayFiP = newSoil.ResistanceClayFiP;
            }
            if (!prevSoil.ResistanceClaySu.EqualsByContent(newSoil.ResistanceClaySu))
            {
                soil.ResistanceClaySu = newSoil.ResistanceClaySu;
            }
            if (!prevSoil.ResistanceClaySuGradient.EqualsByContent(newSoil.ResistanceClaySuGradient))
            {
                soil.ResistanceClaySuGradient = newSoil.ResistanceClaySuGradient;
            }
            if (!prevSoil.ResistanceClayAppCohe.EqualsByContent(newSoil.ResistanceClayAppCohe))
            {
                soil.ResistanceClayAppCohe = newSoil.ResistanceClayAppCohe;
            }
            if (!prevSoil.ResistanceClayAppCoheGradient.EqualsByContent(newSoil.ResistanceClayAppCoheGradient))
            {
                soil.ResistanceClayAppCoheGradient = newSoil.ResistanceClayAppCoheGradient;
            }
            if (!prevSoil.ResistanceClayThrustKacv.EqualsByContent(newSoil.ResistanceClayThrustKacv))
            {
                soil.ResistanceClayThrustKacv = newSoil.ResistanceClayThrustKacv;
            }
            if (!prevSoil.ResistanceClayThrustKap.EqualsByContent(newSoil.ResistanceClayThrustKap))
            {
                soil.ResistanceClayThrustKap = newSoil.ResistanceClayThrustKap;
            }
            if (!prevSoil.ResistanceClayThrustKpcv.EqualsByContent(newSoil.ResistanceClayThrustKpcv))
            {
                soil.ResistanceClayThrustKpcv = newSoil.ResistanceClayThrustKpcv;
            }
            if (!prevSoil.ResistanceClayThrustKpp.EqualsByContent(newSoil.ResistanceClayThrustKpp))
            {
                soil.ResistanceClayThrustKpp = newSoil.ResistanceClayThrustKpp;
            }
            // A cohesion override inherited from an earlier stage is replaced here by the new
            // value whenever the two differ, even when the new value equals the original soil.
            if (!prevSoil.ResistanceMohrCoulombC.EqualsByContent(newSoil.ResistanceMohrCoulombC))
            {
                soil.ResistanceMohrCoulombC = newSoil.ResistanceMohrCoulombC;
            }
            if (!prevSoil.ResistanceWallAdhesion.EqualsByContent(newSoil.ResistanceWallAdhesion))
            {
                soil.ResistanceWallAdhesion = newSoil.ResistanceWallAdhesion;
            }
            if (!prevSoil.Alpha_up.EqualsByContent(newSoil.Alpha_up))
            {
                soil.Alpha_up = newSoil.Alpha_up;
            }
            if (!prevSoil.Alpha_down.EqualsByContent(newSoil.Alpha_down))
            {
                soil.Alpha_down = newSoil.Alpha_down;
            }
            if (!prevSoil.ResistanceMohrCoulombFi.EqualsByContent(newSoil.ResistanceMohrCoulombFi))
            {
                soil.ResistanceMohrCoulombFi = newSoil.ResistanceMohrCoulombFi;
            }
            if (!prevSoil.ResistanceMohrCoulombKa.EqualsByContent(newSoil.ResistanceMohrCoulombKa))
            {
                soil.ResistanceMohrCoulombKa = newSoil.ResistanceMohrCoulombKa;
            }
            if (!prevSoil.ResistanceMohrCoulombKp.EqualsByContent(newSoil.ResistanceMohrCoulombKp))
            {
                soil.ResistanceMohrCoulombKp = newSoil.ResistanceMohrCoulombKp;
            }
            if (!prevSoil.UnitWeightGammaDry.EqualsByContent(newSoil.UnitWeightGammaDry))
            {
                soil.UnitWeightGammaDry = newSoil.UnitWeightGammaDry;
            }
            // After the last test every parameter that differs from either base has been copied.
            // Nothing in this pass clears a field, so a parameter can leave the override only
            // through Remove, Restore or RemoveAll.
            if (!prevSoil.UnitWeightGammaSat.EqualsByContent(newSoil.UnitWeightGammaSat))
            {
                soil.UnitWeightGammaSat = newSoil.UnitWeightGammaSat;
            }
        }

        // The returned Soil replaces the stored override, so the caller must assign it back into
        // the stage data.
        return soil;
    }

    /// <summary>
    /// Puts back a complete override object as given. It does not merge, so it suits undo, where
    /// the exact earlier state is known. A null modifiedSoil clears the slot. An event is always
    /// sent.
    /// </summary>
    public void RestoreSoilLayerStageDependentData(SoilLayer soilLayer, Soil modifiedSoil, Stage stage, bool left, bool drive)
    {
        // Nothing is compared or merged here. A soil equal to the inherited one is stored as an
        // override anyway, and IsModificActive will then report the layer as modified.
        int index = LayerIndex(soilLayer);

        if (left)
        {
            
            if (drive)
            {
                // The given object itself goes into the slot, because Soil is a reference type.
                // Later changes made to it through another reference therefore show up in the
                // stage data.
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftDrive = modifiedSoil;
            }
            else
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftResistant = modifiedSoil;
            }
        }
        else
        {
            if (drive)
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightDrive = modifiedSoil;
            }
            else
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightResistant = modifiedSoil;
            }
        }

        logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
        // Sent even when modifiedSoil is null or matches what was already stored, so every call
        // reaches listeners.
        WeakReferenceMessenger.Default.Send(new Event<SoilLayer>(EventType.MODIFY, soilLayer));

    }

    /// <summary>
    /// Clears the override for one stage, side and zone, and notifies listeners even if the slot
    /// was already empty.
    /// </summary>
    public void RemoveSoilLayerStageDependentData(SoilLayer soilLayer, Stage stage, bool left, bool drive)
    {
        // The first AddSoilLayerStageDependentData overload calls this when an edit matches the
        // inherited soil. There the write path uses the section's stratigraphy while this lookup
        // uses LayerIndex, so both must resolve to the same layer order.
        int index = LayerIndex(soilLayer);

        if (left)
        {
            if (drive)
            {
                // A null slot is how every method here represents "no override". IsModificActive
                // and the SetPreviousSoil scans skip null slots.
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftDrive = null;
            }
            else
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilLeftResistant = null;
            }
        }
        else
        {
            if (drive)
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightDrive = null;
            }
            else
            {
                stage.Parent.StageSoilLayerStageDependentData[stage][index].ModifiedSoilRightResistant = null;
            }
        }

        logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
        // Because this runs even for an empty slot, a layer whose edit changed nothing still
        // produces a MODIFY event.
        WeakReferenceMessenger.Default.Send(new Event<SoilLayer>(EventType.MODIFY, soilLayer));
    }

    /// <summary>
    /// Clears every override in every design section and stage. Unlike the single-slot methods, it
    /// sends no event, so callers that need a refresh can use LaunchEvent.
    /// </summary>
    public void RemoveAllSoilLayerStageDependentData()
    {
        // Every design section is visited, whatever stratigraphy it uses, so overrides on every
        // layer of every stratigraphy are cleared.
        foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
        {
            foreach (Stage s in ds.StageList)
            {
                // The position in the enumeration is tracked by hand so each row can be written
                // back through the indexer. This assumes the per-stage list keeps the same order
                // as it is enumerated.
                int index = 0;
                // The foreach only reads. The writes go through the indexer and set properties on
                // rows, so the collection itself is not changed while it is being enumerated.
                foreach (SoilLayerStageDependentData slsdd in ds.StageSoilLayerStageDependentData[s])
                {
                    // The null checks only skip redundant writes. Either way the row ends with all
                    // four slots null.
                    if(slsdd.ModifiedSoilLeftDrive != null)
                    {
                        ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilLeftDrive = null;
                    }
                    if (slsdd.ModifiedSoilLeftResistant != null)
                    {
                        ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilLeftResistant = null;
                    }
                    if (slsdd.ModifiedSoilRightDrive != null)
                    {
                        ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilRightDrive = null;
                    }
                    if (slsdd.ModifiedSoilRightResistant != null)
                    {
                        ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilRightResistant = null;
                    }
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// True when any stage of any design section using this layer's stratigraphy has an override on
    /// a side whose wall is enabled. Overrides on a disabled side are ignored. A layer not found in
    /// any stratigraphy gives false.
    /// </summary>
    public bool IsModificActive(SoilLayer soilLayer)
    {
        // Checking for null here also keeps LayerIndex from being called for a layer that has no
        // stratigraphy.
        Stratigraphy stratigraphy = ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(soilLayer);
        if (stratigraphy != null)
        {
            // The layer index comes from the layer's own stratigraphy, and is used only in
            // sections that share that stratigraphy, so the row matches the layer.
            int index = LayerIndex(soilLayer);
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                // Sections are matched by stratigraphy Id, not by reference.
                if (ds.Stratigraphy.Id == stratigraphy.Id)
                {
                    // Stages are read in list order, and the first set slot on an enabled side
                    // ends the search. Example: left wall disabled, right wall enabled, and only a
                    // left-drive override in stage 2. Both left tests fail on IsEnabled, and the
                    // scan moves on to the next stage.
                    foreach (Stage s in ds.StageList)
                    {
                        // Only the presence of a slot is tested, not its content. A stored Soil
                        // with every parameter unset still counts as an active modification.
                        if (ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilLeftDrive != null && ds.WallLeft.IsEnabled)
                        {
                            return true;
                        }

                        if (ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilLeftResistant != null && ds.WallLeft.IsEnabled)
                        {
                            return true;
                        }

                        if (ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilRightDrive != null && ds.WallRight.IsEnabled)
                        {
                            return true;
                        }

                        if (ds.StageSoilLayerStageDependentData[s][index].ModifiedSoilRightResistant != null && ds.WallRight.IsEnabled)
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached when no section using this stratigraphy has a set slot on an enabled side,
            // which includes the case where no section uses it at all.
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rebuilds the soil seen on the left side, driving zone, at the start of the given stage. It
    /// starts from a clone of the layer's base soil, then takes each parameter from the latest
    /// earlier stage whose override sets it. For example, with a cohesion override of 5 in stage 1
    /// and of 8 in stage 3, asking for stage 4 gives 8, asking for stage 3 gives 5, and asking for
    /// stage 1 gives the base value. The given stage's own override is never read.
    /// </summary>
    public Soil SetPreviousSoilLeftDrive(Stage stage, SoilLayer soilLayer)
    {        
        // Only the stage's own design section is consulted. Overrides stored in other sections
        // that share the stratigraphy do not affect the result.
        DesignSection ds = stage.Parent;
        // The result is a clone, so later edits to it do not change the layer's base soil.
        Soil soil = ServiceLocator.CloneService.CloneSoil(soilLayer.Soil);
        // The clone keeps the base soil's Id so it can be matched to the original soil by Id.
        soil.Id = soilLayer.Soil.Id;
        // se is the stage's position. The loops below visit positions se-1 down to 0, so for the
        // first stage (se equal to 0) no loop runs and the result is the clone of the base soil.
        int se = StageIndex(stage);
        // so selects the same row position in every stage's list, so each stage up to se-1 must
        // have a row at that position.
        int so = LayerIndex(soilLayer);

        //UnitW Dry
        for (int i = se - 1; i >= 0; i--)
        {
            // A stage without an override for this slot is skipped, and the scan carries on to
            // older stages.
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                // A null value means that override did not change this parameter, so the scan
                // carries on.
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.UnitWeightGammaDry.Value != null)
                {
                    // Once a value is found, break ends this parameter's scan, and the next loop
                    // starts again from se-1 for its own parameter.
                    soil.UnitWeightGammaDry = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.UnitWeightGammaDry;
                    break;
                }
            }
        }

        //UnitW Sat
        for (int i = se - 1; i >= 0; i--)
        {
            // Dry and saturated unit weights are scanned separately. A stage that overrides only
            // one of them leaves the other to be found in an older stage or taken from the base
            // soil.
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.UnitWeightGammaSat.Value != null)
                {
                    soil.UnitWeightGammaSat = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.UnitWeightGammaSat;
                    break;
                }
            }
        }

        //ClayFiCv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayFiCV.Value != null)
                {
                    // The clay parameters are scanned whatever the layer's behaviour. They are
                    // found only if some earlier override stored them, which the second
                    // AddSoilLayerStageDependentData overload prevents for non-clay layers.
                    soil.ResistanceClayFiCV = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayFiCV;
                    break;
                }
            }
        }

        //ClayFiP
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayFiP.Value != null)
                {
                    soil.ResistanceClayFiP = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayFiP;
                    break;
                }
            }
        }

        //ClaySu
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClaySu.Value != null)
                {
                    soil.ResistanceClaySu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClaySu;
                    break;
                }
            }
        }

        //ClaySuGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClaySuGradient.Value != null)
                {
                    soil.ResistanceClaySuGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClaySuGradient;
                    break;
                }
            }
        }

        //ClayAppC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayAppCohe.Value != null)
                {
                    soil.ResistanceClayAppCohe = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayAppCohe;
                    break;
                }
            }
        }

        //ClayAppCGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient.Value != null)
                {
                    soil.ResistanceClayAppCoheGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient;
                    break;
                }
            }
        }

        //ThrustKacv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKacv.Value != null)
                {
                    soil.ResistanceClayThrustKacv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKacv;
                    break;
                }
            }
        }

        //ThrustKap
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKap.Value != null)
                {
                    soil.ResistanceClayThrustKap = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKap;
                    break;
                }
            }
        }

        //ThrustKpcv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv.Value != null)
                {
                    soil.ResistanceClayThrustKpcv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv;
                    break;
                }
            }
        }
        

        //ThrustKpp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKpp.Value != null)
                {
                    soil.ResistanceClayThrustKpp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceClayThrustKpp;
                    break;
                }
            }
        }

        //MCC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value != null)
                {
                    // Example: the base cohesion is 0, stage 0 holds cohesion 3, and stage 2 holds
                    // an override with cohesion unset. For stage 3 the scan skips stage 2 because
                    // the value is null, skips stage 1 because its slot is empty, and takes 3 from
                    // stage 0.
                    soil.ResistanceMohrCoulombC = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombC;
                    break;
                }
            }
        }

        //Adh
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceWallAdhesion.Value != null)
                {
                    soil.ResistanceWallAdhesion = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceWallAdhesion;
                    break;
                }
            }
        }

        //MCFi
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value != null)
                {
                    soil.ResistanceMohrCoulombFi = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi;
                    break;
                }
            }
        }

        //MCKa
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value != null)
                {
                    soil.ResistanceMohrCoulombKa = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa;
                    break;
                }
            }
        }

        //MCKp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value != null)
                {
                    soil.ResistanceMohrCoulombKp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp;
                    break;
                }
            }
        }

        //Permeab Kx
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.PermeabilityKx.Value != null)
                {
                    // Each parameter has its own scan, so parameters can come from different
                    // stages. With Kx set in stage 2 and Kz set only in stage 0, a query for stage
                    // 3 takes Kx from stage 2 and Kz from stage 0.
                    soil.PermeabilityKx = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.PermeabilityKx;
                    break;
                }
            }
        }

        //Permeab Kz
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.PermeabilityKz.Value != null)
                {
                    soil.PermeabilityKz = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.PermeabilityKz;
                    break;
                }
            }
        }

        //Clay Behaviour
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                // Clay behaviour has no Value, and UNDEFINED stands in for null. An override that
                // set it to UNDEFINED cannot be told apart from one that left it alone, and the
                // scan continues past it.
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
                {
                    soil.ClayBehaviour = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ClayBehaviour;
                    break;
                }
            }
        }

        //EU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticConstantEu.Value != null)
                {
                    soil.ElasticConstantEu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticConstantEu;
                    break;
                }
            }
        }

        //KU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticWinklerKu.Value != null)
                {
                    soil.ElasticWinklerKu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticWinklerKu;
                    break;
                }
            }
        }

        //Moltbetri
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier.Value != null)
                {
                    soil.ElasticStiffnessMultiplier = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier;
                    break;
                }
            }
        }

        //Alpha up
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.Alpha_up.Value != null)
                {
                    // The alpha values go through the same backward scan as the other parameters,
                    // independently of each other.
                    soil.Alpha_up = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.Alpha_up;
                    break;
                }
            }
        }

        //Alpha down
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.Alpha_down.Value != null)
                {
                    soil.Alpha_down = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftDrive.Alpha_down;
                    break;
                }
            }
        }

        // This method changes nothing in the stage data. It only reads overrides and returns the
        // assembled soil, built anew on each call.
        return soil;
    }

        /// <summary>
        /// Same inheritance rule as the left driving-zone method, applied to the left
        /// resistant-zone overrides.
        /// </summary>
        public Soil SetPreviousSoilLeftResist(Stage stage, SoilLayer soilLayer)
    {
        // Only the ModifiedSoilLeftResistant slot is read. Overrides on the left driving zone of
        // the same layer play no part, so the two zones of one side can evolve separately from
        // stage to stage.
        DesignSection ds = stage.Parent;
        Soil soil = ServiceLocator.CloneService.CloneSoil(soilLayer.Soil);
        soil.Id = soilLayer.Soil.Id;
        // As in the driving-zone method, a stage not found by Id gives se equal to the list
        // length, and the scans then start from the last stage.
        int se = StageIndex(stage);
        int so = LayerIndex(soilLayer);

        //UnitW Dry
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.UnitWeightGammaDry.Value != null)
                {
                    soil.UnitWeightGammaDry = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.UnitWeightGammaDry;
                    break;
                }
            }
        }

        //UnitW Sat
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.UnitWeightGammaSat.Value != null)
                {
                    soil.UnitWeightGammaSat = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.UnitWeightGammaSat;
                    break;
                }
            }
        }

        //ClayFiCv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayFiCV.Value != null)
                {
                    // Example for this slot: a clay friction override in stage 1 and none later.
                    // Every stage from 2 onward inherits the stage 1 value, while stage 1 itself
                    // still sees the base value, because its own override is never read.
                    soil.ResistanceClayFiCV = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayFiCV;
                    break;
                }
            }
        }

        //ClayFiP
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayFiP.Value != null)
                {
                    soil.ResistanceClayFiP = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayFiP;
                    break;
                }
            }
        }

        //ClaySu
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClaySu.Value != null)
                {
                    soil.ResistanceClaySu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClaySu;
                    break;
                }
            }
        }

        //ClaySuGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClaySuGradient.Value != null)
                {
                    soil.ResistanceClaySuGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClaySuGradient;
                    break;
                }
            }
        }

        //ClayAppC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayAppCohe.Value != null)
                {
                    soil.ResistanceClayAppCohe = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayAppCohe;
                    break;
                }
            }
        }

        //ClayAppCGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient.Value != null)
                {
                    soil.ResistanceClayAppCoheGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient;
                    break;
                }
            }
        }

        //ThrustKacv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKacv.Value != null)
                {
                    soil.ResistanceClayThrustKacv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKacv;
                    break;
                }
            }
        }

        //ThrustKap
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKap.Value != null)
                {
                    soil.ResistanceClayThrustKap = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKap;
                    break;
                }
            }
        }

        //ThrustKpcv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv.Value != null)
                {
                    soil.ResistanceClayThrustKpcv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv;
                    break;
                }
            }
        }
        

        //ThrustKpp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKpp.Value != null)
                {
                    soil.ResistanceClayThrustKpp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceClayThrustKpp;
                    break;
                }
            }
        }

        //MCC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value != null)
                {
                    soil.ResistanceMohrCoulombC = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombC;
                    break;
                }
            }
        }

        //Adh
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceWallAdhesion.Value != null)
                {
                    soil.ResistanceWallAdhesion = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceWallAdhesion;
                    break;
                }
            }
        }

        //MCFi
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value != null)
                {
                    soil.ResistanceMohrCoulombFi = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi;
                    break;
                }
            }
        }

        //MCKa
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value != null)
                {
                    soil.ResistanceMohrCoulombKa = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa;
                    break;
                }
            }
        }

        //MCKp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value != null)
                {
                    soil.ResistanceMohrCoulombKp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp;
                    break;
                }
            }
        }

        //Permeab Kx
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.PermeabilityKx.Value != null)
                {
                    soil.PermeabilityKx = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.PermeabilityKx;
                    break;
                }
            }
        }

        //Permeab Kz
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.PermeabilityKz.Value != null)
                {
                    soil.PermeabilityKz = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.PermeabilityKz;
                    break;
                }
            }
        }

        //Clay Behaviour
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                // The same UNDEFINED rule as in the driving-zone scan applies to clay behaviour
                // here.
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
                {
                    soil.ClayBehaviour = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ClayBehaviour;
                    break;
                }
            }
        }

        //EU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticConstantEu.Value != null)
                {
                    soil.ElasticConstantEu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticConstantEu;
                    break;
                }
            }
        }

        //KU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticWinklerKu.Value != null)
                {
                    soil.ElasticWinklerKu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticWinklerKu;
                    break;
                }
            }
        }

        //Moltbetri
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier.Value != null)
                {
                    soil.ElasticStiffnessMultiplier = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier;
                    break;
                }
            }
        }

        //Alpha up
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.Alpha_up.Value != null)
                {
                    soil.Alpha_up = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.Alpha_up;
                    break;
                }
            }
        }

        //Alpha down
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.Alpha_down.Value != null)
                {
                    soil.Alpha_down = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilLeftResistant.Alpha_down;
                    break;
                }
            }
        }

        // The returned soil carries the base soil's Id, so it can be matched to the layer's soil
        // even though it holds inherited values.
        return soil;
    }
    /// <summary>
    /// Same inheritance rule, applied to the right driving-zone overrides.
    /// </summary>
    public Soil SetPreviousSoilRightDrive(Stage stage, SoilLayer soilLayer)
    {
        // Right-side overrides are read here even when the right wall is disabled. IsModificActive
        // is the only method in this class that checks WallRight.IsEnabled.
        DesignSection ds = stage.Parent;
        Soil soil = ServiceLocator.CloneService.CloneSoil(soilLayer.Soil);
        soil.Id = soilLayer.Soil.Id;
        // If the stage is not in its section's list, StageIndex returns the list length, so the
        // scans start from the last stage and take every stage's override into account.
        int se = StageIndex(stage);
        int so = LayerIndex(soilLayer);

        //UnitW Dry
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.UnitWeightGammaDry.Value != null)
                {
                    soil.UnitWeightGammaDry = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.UnitWeightGammaDry;
                    break;
                }
            }
        }

        //UnitW Sat
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                // Builds the override record for one stage, side and zone. It starts from a copy
                // of the override already stored there, or from an empty Soil when there is none.
                // Then it copies from newSoil each parameter that differs from oldSoil, so fields
                // not touched by this edit keep their earlier override.
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.UnitWeightGammaSat.Value != null)
                {
                    soil.UnitWeightGammaSat = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.UnitWeightGammaSat;
                    break;
                }
            }
        }

        //ClayFiCv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayFiCV.Value != null)
                {
                    soil.ResistanceClayFiCV = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayFiCV;
                    break;
                }
            }
        }

        //ClayFiP
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayFiP.Value != null)
                {
                    soil.ResistanceClayFiP = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayFiP;
                    break;
                }
            }
        }

        //ClaySu
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClaySu.Value != null)
                {
                    soil.ResistanceClaySu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClaySu;
                    break;
                }
            }
        }

        //ClaySuGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClaySuGradient.Value != null)
                {
                    soil.ResistanceClaySuGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClaySuGradient;
                    break;
                }
            }
        }

        //ClayAppC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayAppCohe.Value != null)
                {
                    soil.ResistanceClayAppCohe = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayAppCohe;
                    break;
                }
            }
        }

        //ClayAppCGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient.Value != null)
                {
                    soil.ResistanceClayAppCoheGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient;
                    break;
                }
            }
        }

        //ThrustKacv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKacv.Value != null)
                {
                    soil.ResistanceClayThrustKacv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKacv;
                    break;
                }
            }
        }

        //ThrustKap
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKap.Value != null)
                {
                    soil.ResistanceClayThrustKap = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKap;
                    break;
                }
            }
        }

        //ThrustKpcv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKpcv.Value != null)
                {
                    soil.ResistanceClayThrustKpcv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKpcv;
                    break;
                }
            }
        }
        

        //ThrustKpp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKpp.Value != null)
                {
                    soil.ResistanceClayThrustKpp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceClayThrustKpp;
                    break;
                }
            }
        }

        //MCC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value != null)
                {
                    // Example: right driving zone, cohesion 4 in stage 1 and 6 in stage 2. A query
                    // for stage 2 returns 4, and one for stage 5 returns 6, assuming stages 3 and
                    // 4 leave cohesion unset.
                    soil.ResistanceMohrCoulombC = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombC;
                    break;
                }
            }
        }

        //Adh
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceWallAdhesion.Value != null)
                {
                    soil.ResistanceWallAdhesion = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceWallAdhesion;
                    break;
                }
            }
        }

        //MCFi
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value != null)
                {
                    soil.ResistanceMohrCoulombFi = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombFi;
                    break;
                }
            }
        }

        //MCKa
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value != null)
                {
                    soil.ResistanceMohrCoulombKa = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombKa;
                    break;
                }
            }
        }

        //MCKp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value != null)
                {
                    soil.ResistanceMohrCoulombKp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ResistanceMohrCoulombKp;
                    break;
                }
            }
        }

        //Permeab Kx
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.PermeabilityKx.Value != null)
                {
                    soil.PermeabilityKx = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.PermeabilityKx;
                    break;
                }
            }
        }

        //Permeab Kz
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.PermeabilityKz.Value != null)
                {
                    soil.PermeabilityKz = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.PermeabilityKz;
                    break;
                }
            }
        }

        //Clay Behaviour
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
                {
                    soil.ClayBehaviour = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ClayBehaviour;
                    // A clay behaviour override written by either AddSoilLayerStageDependentData
                    // overload is found here only when it is not UNDEFINED, so for non-clay layers
                    // the second overload never feeds this scan.
                    break;
                }
            }
        }

        //EU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticConstantEu.Value != null)
                {
                    soil.ElasticConstantEu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticConstantEu;
                    break;
                }
            }
        }

        //KU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticWinklerKu.Value != null)
                {
                    soil.ElasticWinklerKu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticWinklerKu;
                    break;
                }
            }
        }

        //Moltbetri
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticStiffnessMultiplier.Value != null)
                {
                    soil.ElasticStiffnessMultiplier = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.ElasticStiffnessMultiplier;
                    break;
                }
            }
        }

        //Alpha up
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.Alpha_up.Value != null)
                {
                    soil.Alpha_up = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.Alpha_up;
                    break;
                }
            }
        }

        //Alpha down
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.Alpha_down.Value != null)
                {
                    soil.Alpha_down = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightDrive.Alpha_down;
                    break;
                }
            }
        }

        // The returned soil is independent of the base soil but reflects every right driving-zone
        // override stored before this stage.
        return soil;
    }

    /// <summary>
    /// Same inheritance rule, applied to the right resistant-zone overrides.
    /// </summary>
    public Soil SetPreviousSoilRightResist(Stage stage, SoilLayer soilLayer)
    {
        // This is the counterpart for the fourth slot. Together, the four SetPreviousSoil methods
        // read back the four slots that the Add, Restore and Remove methods write.
        DesignSection ds = stage.Parent;
        Soil soil = ServiceLocator.CloneService.CloneSoil(soilLayer.Soil);
        soil.Id = soilLayer.Soil.Id;
        int se = StageIndex(stage);
        // The same layer position is used for every stage, so the rows of all stages in this
        // section must follow the same layer order.
        int so = LayerIndex(soilLayer);

        //UnitW Dry
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.UnitWeightGammaDry.Value != null)
                {
                    // The first loop of this method, like the first loop of the other three,
                    // handles the dry unit weight. Its position has no effect on the result, since
                    // each loop writes only its own field.
                    soil.UnitWeightGammaDry = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.UnitWeightGammaDry;
                    break;
                }
            }
        }

        //UnitW Sat
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.UnitWeightGammaSat.Value != null)
                {
                    soil.UnitWeightGammaSat = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.UnitWeightGammaSat;
                    break;
                }
            }
        }

        //ClayFiCv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayFiCV.Value != null)
                {
                    soil.ResistanceClayFiCV = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayFiCV;
                    break;
                }
            }
        }

        //ClayFiP
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayFiP.Value != null)
                {
                    soil.ResistanceClayFiP = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayFiP;
                    break;
                }
            }
        }

        //ClaySu
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClaySu.Value != null)
                {
                    soil.ResistanceClaySu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClaySu;
                    break;
                }
            }
        }

        //ClaySuGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClaySuGradient.Value != null)
                {
                    soil.ResistanceClaySuGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClaySuGradient;
                    break;
                }
            }
        }

        //ClayAppC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayAppCohe.Value != null)
                {
                    soil.ResistanceClayAppCohe = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayAppCohe;
                    break;
                }
            }
        }

        //ClayAppCGrad
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient.Value != null)
                {
                    soil.ResistanceClayAppCoheGradient = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient;
                    break;
                }
            }
        }

        //ThrustKacv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKacv.Value != null)
                {
                    soil.ResistanceClayThrustKacv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKacv;
                    break;
                }
            }
        }

        //ThrustKap
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKap.Value != null)
                {
                    soil.ResistanceClayThrustKap = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKap;
                    break;
                }
            }
        }

        //ThrustKpcv
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKpcv.Value != null)
                {
                    soil.ResistanceClayThrustKpcv = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKpcv;
                    break;
                }
            }
        }
        

        //ThrustKpp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKpp.Value != null)
                {
                    soil.ResistanceClayThrustKpp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceClayThrustKpp;
                    break;
                }
            }
        }

        //MCC
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value != null)
                {
                    soil.ResistanceMohrCoulombC = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombC;
                    break;
                }
            }
        }

        //Adh
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceWallAdhesion.Value != null)
                {
                    soil.ResistanceWallAdhesion = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceWallAdhesion;
                    break;
                }
            }
        }

        //MCFi
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value != null)
                {
                    soil.ResistanceMohrCoulombFi = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombFi;
                    break;
                }
            }
        }

        //MCKa
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value != null)
                {
                    soil.ResistanceMohrCoulombKa = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombKa;
                    break;
                }
            }
        }

        //MCKp
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value != null)
                {
                    soil.ResistanceMohrCoulombKp = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ResistanceMohrCoulombKp;
                    break;
                }
            }
        }

        //Permeab Kx
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.PermeabilityKx.Value != null)
                {
                    soil.PermeabilityKx = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.PermeabilityKx;
                    break;
                }
            }
        }

        //Permeab Kz
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.PermeabilityKz.Value != null)
                {
                    soil.PermeabilityKz = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.PermeabilityKz;
                    break;
                }
            }
        }

        //Clay Behaviour
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
                {
                    // The UNDEFINED rule for clay behaviour holds in this slot too. An explicit
                    // UNDEFINED override is passed over, and an older value or the base value is
                    // used instead.
                    soil.ClayBehaviour = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ClayBehaviour;
                    break;
                }
            }
        }

        //EU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticConstantEu.Value != null)
                {
                    soil.ElasticConstantEu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticConstantEu;
                    break;
                }
            }
        }

        //KU
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticWinklerKu.Value != null)
                {
                    soil.ElasticWinklerKu = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticWinklerKu;
                    break;
                }
            }
        }

        //Moltbetri
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticStiffnessMultiplier.Value != null)
                {
                    soil.ElasticStiffnessMultiplier = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.ElasticStiffnessMultiplier;
                    break;
                }
            }
        }

        //Alpha up
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.Alpha_up.Value != null)
                {
                    soil.Alpha_up = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.Alpha_up;
                    break;
                }
            }
        }

        //Alpha down
        for (int i = se - 1; i >= 0; i--)
        {
            if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant != null)
            {
                if (ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.Alpha_down.Value != null)
                {
                    soil.Alpha_down = ds.StageSoilLayerStageDependentData[ds.StageList[i]][so].ModifiedSoilRightResistant.Alpha_down;
                    break;
                }
            }
        }

        // All 25 parameters have now been resolved either from an earlier right resistant-zone
        // override or from the base soil clone.
        return soil;
    }

    /// <summary>
    /// Sends a general change notice for stage-dependent data with no payload. Listeners must not
    /// expect a specific object.
    /// </summary>
    public void LaunchEvent()
    {
        logger.Debug("EVENT SND - SoilLayerStageDependentData Event - MODIFY");
        // The message type is Event<SoilLayerStageDependentData>, not Event<SoilLayer>. Recipients
        // registered only for the per-layer events above do not receive this one.
        WeakReferenceMessenger.Default.Send(new Event<SoilLayerStageDependentData>(EventType.MODIFY, null));
    }

    /// <summary>
    /// The zero-based position of the stage in its design section, matched by Id. If no stage
    /// matches, the result equals the list length.
    /// </summary>
    public int StageIndex(Stage stage)
    {
        int index = 0;
        // Example: stages with Ids 4, 5 and 6. For Id 6 the loop adds 1 at stage 4 and again at
        // stage 5, then stops, giving 2. For an Id not in the list it ends at 3, which the
        // SetPreviousSoil scans treat as a position after the last stage. stage.Parent must not be
        // null.
        foreach (Stage s in stage.Parent.StageList)
        {
            if (s.Id == stage.Id)
                break;
            else
                index++;
        }
        return index;
    }

    /// <summary>
    /// The zero-based position of the layer in its stratigraphy, matched by Id. This position
    /// selects the per-stage data row. If no layer matches, the result equals the layer count.
    /// </summary>
    public int LayerIndex(SoilLayer soilLayer)
    {
        int index = 0;
        // This throws if the layer belongs to no stratigraphy, because the result is enumerated
        // without a check.
        Stratigraphy stratigraphy = ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(soilLayer);
        // Example: layers with Ids 7, 9 and 12. A layer with Id 12 gives 2, while an Id missing
        // from the stratigraphy gives 3, one past the last row.
        foreach (SoilLayer sl in stratigraphy.SoilLayers)
        {
            if (sl.Id == soilLayer.Id)
                break;
            else
                index++;
        }
        return index;
    }

    /// <summary>
    /// True when no parameter is set. NoData counts as unset for ClayBehaviour, and a null Value
    /// counts as unset for every other parameter. Any single set value makes it false.
    /// </summary>
    public bool SoilNull(Soil soil)
    {        
        // UNDEFINED is the unset value for ClayBehaviour. Any other value makes the soil non-empty
        // even when every numeric parameter is null.
        if (soil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
            return false;

        // The tests return at the first set parameter, so their order affects only how soon the
        // method returns, not the result.
        if (soil.ElasticConstantEu.Value != null)
            return false;

        if (soil.ElasticStiffnessMultiplier.Value != null)
            return false;

        if (soil.ElasticWinklerKu.Value != null)
            return false;

        if (soil.PermeabilityKx.Value != null)
            return false;

        if (soil.PermeabilityKz.Value != null)
            return false;

        if (soil.ResistanceClayFiCV.Value != null)
            return false;

        if (soil.ResistanceClayFiP.Value != null)
            return false;

        if (soil.ResistanceClaySu.Value != null)
            return false;

        if (soil.ResistanceClaySuGradient.Value != null)
            return false;

        if (soil.ResistanceClayAppCohe.Value != null)
            return false;

        if (soil.ResistanceClayAppCoheGradient.Value != null)
            return false;

        if (soil.ResistanceClayThrustKacv.Value != null)
            return false;

        if (soil.ResistanceClayThrustKap.Value != null)
            return false;

        if (soil.ResistanceClayThrustKpcv.Value != null)
            return false;

        if (soil.ResistanceClayThrustKpp.Value != null)
            return false;

        if (soil.ResistanceMohrCoulombC.Value != null)
            return false;

        if (soil.ResistanceWallAdhesion.Value != null)
            return false;

        if (soil.Alpha_up.Value != null)
            return false;

        if (soil.Alpha_down.Value != null)
            return false;

        if (soil.ResistanceMohrCoulombFi.Value != null)
            return false;

        if (soil.ResistanceMohrCoulombKa.Value != null)
            return false;

        if (soil.ResistanceMohrCoulombKp.Value != null)
            return false;

        if (soil.UnitWeightGammaDry.Value != null)
            return false;

        if (soil.UnitWeightGammaSat.Value != null)
            return false;

        // Reached only when all 25 tests find their parameter unset. For a soil emptied by the
        // clay filter of the second AddSoilLayerStageDependentData overload, that overload then
        // writes nothing.
        return true;
    }
    
}
