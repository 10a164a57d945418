/*
 * Deep-copies surface and wall surcharges, line loads and their per-stage data. Each single-object
 * clone method builds a new instance under a newly generated GUID, copies its physical quantities
 * into new objects, and records the source-to-clone pair in a shared mapping dictionary, while
 * wall references are redirected through wallMapping. The dependent-data methods look loads up in
 * those mappings, so the loads must be cloned before their data, and they translate stages through
 * a caller-supplied stage map. The variants ending in TO keep the original load and stage keys and
 * copy only the per-stage data objects.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl;

public partial class CloneService : ICloneService {
    /// <summary>
    /// Every physical quantity is copied into a new instance, and a null one becomes zero, so the
    /// copy never shares a quantity object with the source. Wall is remapped through wallMapping
    /// when its clone is registered there; the limit fields are assigned as they stand.
    /// </summary>
    public SurfaceSurcharge CloneSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge) {
        // The clone gets its own GUID instead of the source's, so source and copy can live in the
        // same model as distinct objects.
        var newSurfaceSurcharge = new SurfaceSurcharge(GuidGenerator.GenerateNewGuid()) {
              DispersionAngle = surfaceSurcharge.DispersionAngle != null ? new PhysicalAngle(surfaceSurcharge.DispersionAngle.Value) : new PhysicalAngle(0),
              Name = surfaceSurcharge.Name,
              StartX = surfaceSurcharge.StartX != null ? new PhysicalLength(surfaceSurcharge.StartX.Value) : new PhysicalLength(0),
              EndX = surfaceSurcharge.EndX != null ? new PhysicalLength(surfaceSurcharge.EndX.Value) : new PhysicalLength(0),
              Quota = surfaceSurcharge.Quota != null ? new PhysicalLength(surfaceSurcharge.Quota.Value) : new PhysicalLength(0),
              StartPressure = surfaceSurcharge.StartPressure != null ? new PhysicalPressure(surfaceSurcharge.StartPressure.Value) : new PhysicalPressure(0),
              EndPressure = surfaceSurcharge.EndPressure != null ? new PhysicalPressure(surfaceSurcharge.EndPressure.Value) : new PhysicalPressure(0),
              Resultant = surfaceSurcharge.Resultant != null ? new PhysicalLoad(surfaceSurcharge.Resultant.Value) : new PhysicalLoad(0),
              IsLiveLoad = surfaceSurcharge.IsLiveLoad,
              Wall = surfaceSurcharge.Wall != null && wallMapping.ContainsKey(surfaceSurcharge.Wall) ? wallMapping[surfaceSurcharge.Wall] : surfaceSurcharge.Wall,
              PlaceAnyWay = surfaceSurcharge.PlaceAnyWay,
              Concentrated = surfaceSurcharge.Concentrated,
              RightLimit = surfaceSurcharge.RightLimit,
              RightLimitPoint = surfaceSurcharge.RightLimitPoint,
              LeftLimit = surfaceSurcharge.LeftLimit
        };

        // Cloning the same source twice overwrites the entry instead of throwing, so the mapping
        // always points at the most recent clone, and later dependent-data lookups use that one.
        if (!surfaceSurchargeMapping.ContainsKey(surfaceSurcharge)) {
            surfaceSurchargeMapping.Add(surfaceSurcharge, newSurfaceSurcharge);
        } else {
            surfaceSurchargeMapping[surfaceSurcharge] = newSurfaceSurcharge;
        }

        // ApplytoBothWalls is the only field copied outside the initializer, after the clone has
        // been registered in surfaceSurchargeMapping; it is copied as it stands, with no null
        // handling.
        newSurfaceSurcharge.ApplytoBothWalls = surfaceSurcharge.ApplytoBothWalls;

        return newSurfaceSurcharge;
    }

    /// <summary>
    /// Rebuilds the per-load, per-stage data so that it is keyed by the cloned loads and cloned
    /// stages. It finds the clones through surfaceLineLoadMapping, so CloneSurfaceLineLoad must
    /// already have run for each load whose data should survive.
    /// </summary>
    public Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>>
        CloneSurfaceLineLoadDependentData(Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping) {
        // The result is a new outer dictionary and new inner dictionaries, so adding to or
        // removing from it never touches the caller's dictionaries.
        var result = new Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>>();

        foreach (KeyValuePair<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> keyValuePair in dependentData) {
            // Loads that were not cloned are dropped together with all of their stage data.
            if (!surfaceLineLoadMapping.ContainsKey(keyValuePair.Key)) {
                continue;
            }

            var newSurfaceLineLoad = surfaceLineLoadMapping[keyValuePair.Key];
            // An inner dictionary is created before any stage is checked, so a cloned load whose
            // stages are all unmapped still appears in the result, with an empty dictionary.
            result.Add(newSurfaceLineLoad, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
            foreach (KeyValuePair<Stage, SurfaceLineLoadStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                // Stages missing from stagesMapping are skipped. For example, data for stages S1
                // and S2, with only S1 mapped to S1', yields a single entry keyed by S1'.
                if (!stagesMapping.ContainsKey(stage)) {
                    continue;
                }

                var newStage = stagesMapping[stage];
                result[newSurfaceLineLoad].Add(newStage, CloneSurfaceLineLoadStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Copies only the per-stage data objects and keeps the original load and stage objects as
    /// keys, so the result shares its keys with the source. No mapping is consulted, so every load
    /// and every stage is kept.
    /// </summary>
    public Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>>
        CloneSurfaceLineLoadDependentDataTO(Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> dependentData) {
        var result = new Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>>();

        foreach (KeyValuePair<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> keyValuePair in dependentData) {
            result.Add(keyValuePair.Key, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
            foreach (KeyValuePair<Stage, SurfaceLineLoadStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                result[keyValuePair.Key].Add(stage, CloneSurfaceLineLoadStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Copies X, Px and Py into new quantity objects, with null becoming zero. Unlike the
    /// surcharges it has no wall to remap, and it registers the clone in surfaceLineLoadMapping for
    /// CloneSurfaceLineLoadDependentData.
    /// </summary>
    public SurfaceLineLoad CloneSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad) {
        var newSurfaceLineLoad = new SurfaceLineLoad(GuidGenerator.GenerateNewGuid()) {
            Name = surfaceLineLoad.Name,
            X = surfaceLineLoad.X != null ? new PhysicalLength(surfaceLineLoad.X.Value) : new PhysicalLength(0),
            IsLoadPermanent = surfaceLineLoad.IsLoadPermanent,
            Px = surfaceLineLoad.Px != null ? new PhysicalForce(surfaceLineLoad.Px.Value) : new PhysicalForce(0),
            Py = surfaceLineLoad.Py != null ? new PhysicalForce(surfaceLineLoad.Py.Value) : new PhysicalForce(0)
        };

        // Add or overwrite, as for surface surcharges, so the last clone of a source is the one
        // found by later lookups.
        if (!surfaceLineLoadMapping.ContainsKey(surfaceLineLoad)) {
            surfaceLineLoadMapping.Add(surfaceLineLoad, newSurfaceLineLoad);
        } else {
            surfaceLineLoadMapping[surfaceLineLoad] = newSurfaceLineLoad;
        }

        return newSurfaceLineLoad;
    }

    /// <summary>
    /// Same flow as CloneSurfaceLineLoadDependentData, keyed through wallSurchargeMapping and
    /// stagesMapping, with one added step that gives every entry a defined multiplier.
    /// </summary>
    public Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> CloneWallSurchargeDependentData(
        Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping) {
        var result = new Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>>();

        foreach (KeyValuePair<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> keyValuePair in dependentData) {
            if (!wallSurchargeMapping.ContainsKey(keyValuePair.Key)) {
                continue;
            }

            var newWallSurcharge = wallSurchargeMapping[keyValuePair.Key];
            result.Add(newWallSurcharge, new Dictionary<Stage, WallSurchargeStageDependentData>());
            foreach (KeyValuePair<Stage, WallSurchargeStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                if (!stagesMapping.ContainsKey(stage)) {
                    continue;
                }

                var newStage = stagesMapping[stage];
                // A missing multiplier, either a null object or one whose Value is empty, is
                // replaced by 1. The assignment is made on the source entry, so the caller's data
                // is changed as well before CloneWallSurchargeStageDependentData receives it.
                if (dependentDataPair.Value.Multiplier == null || !dependentDataPair.Value.Multiplier.Value.HasValue) {
                    dependentDataPair.Value.Multiplier = new PhysicalPure(1);
                }

                result[newWallSurcharge].Add(newStage, CloneWallSurchargeStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps the original wall surcharge and stage keys, applies the same multiplier default of 1,
    /// and clones only the data objects.
    /// </summary>
    public Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>>
        CloneWallSurchargeDependentDataTO(Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> dependentData) {
        var result = new Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>>();

        foreach (KeyValuePair<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> keyValuePair in dependentData) {
            result.Add(keyValuePair.Key, new Dictionary<Stage, WallSurchargeStageDependentData>());
            foreach (KeyValuePair<Stage, WallSurchargeStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                // As in the mapped variant, the default multiplier is written into the source
                // entry itself, so the caller's data also ends up holding 1 there.
                if (dependentDataPair.Value.Multiplier == null || !dependentDataPair.Value.Multiplier.Value.HasValue) {
                    dependentDataPair.Value.Multiplier = new PhysicalPure(1);
                }

                result[keyValuePair.Key].Add(stage, CloneWallSurchargeStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Copies both elevations and both surcharge pressures into new quantity objects, with null
    /// becoming zero, and registers the clone in wallSurchargeMapping.
    /// </summary>
    public WallSurcharge CloneWallSurcharge(WallSurcharge wallSurcharge) {
        var newWallSurcharge = new WallSurcharge(GuidGenerator.GenerateNewGuid()) {
              Name = wallSurcharge.Name,
              IsLoadPermanent = wallSurcharge.IsLoadPermanent,
              IsConnectedToSlaveNode = wallSurcharge.IsConnectedToSlaveNode,
              IsLiveLoad = wallSurcharge.IsLiveLoad,
              Elevation = wallSurcharge.Elevation != null ? new PhysicalLength(wallSurcharge.Elevation.Value) : new PhysicalLength(0),
              LowerElevation = wallSurcharge.LowerElevation != null ? new PhysicalLength(wallSurcharge.LowerElevation.Value) : new PhysicalLength(0),
              SurchargeAtTopElevation = wallSurcharge.SurchargeAtTopElevation != null ? new PhysicalPressure(wallSurcharge.SurchargeAtTopElevation.Value) : new PhysicalPressure(0),
              SurchargeAtLowerElevation = wallSurcharge.SurchargeAtLowerElevation != null ? new PhysicalPressure(wallSurcharge.SurchargeAtLowerElevation.Value) : new PhysicalPressure(0)
        };

        // Wall is set only when the source wall has a registered clone. Otherwise the new
        // surcharge keeps whatever Wall its constructor gave it, and the source wall is not copied
        // across as CloneSurfaceSurcharge does, so walls should be cloned first.
        if (wallMapping.ContainsKey(wallSurcharge.Wall)) {
            newWallSurcharge.Wall = wallMapping[wallSurcharge.Wall];
        }

        // Add or overwrite keeps a single entry per source, with the latest clone winning.
        if (!wallSurchargeMapping.ContainsKey(wallSurcharge)) {
            wallSurchargeMapping.Add(wallSurcharge, newWallSurcharge);
        } else {
            wallSurchargeMapping[wallSurcharge] = newWallSurcharge;
        }

        return newWallSurcharge;
    }

    /// <summary>
    /// Same pattern for wall line loads: loads not in wallLineLoadMapping and stages not in
    /// stagesMapping are skipped, and a missing multiplier becomes 1.
    /// </summary>
    public Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> CloneWallLineLoadDependentData(
        Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping) {
        var result = new Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>>();

        foreach (KeyValuePair<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> keyValuePair in dependentData) {
            if (!wallLineLoadMapping.ContainsKey(keyValuePair.Key)) {
                continue;
            }

            var newWallLineLoad = wallLineLoadMapping[keyValuePair.Key];
            result.Add(newWallLineLoad, new Dictionary<Stage, WallLineLoadStageDependentData>());
            foreach (KeyValuePair<Stage, WallLineLoadStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                if (!stagesMapping.ContainsKey(stage)) {
                    continue;
                }

                var newStage = stagesMapping[stage];
                // The default is applied to the source entry before cloning, so both the source
                // data and the cloned data carry a multiplier of 1.
                if (dependentDataPair.Value.Multiplier == null || !dependentDataPair.Value.Multiplier.Value.HasValue) {
                    dependentDataPair.Value.Multiplier = new PhysicalPure(1);
                }

                result[newWallLineLoad].Add(newStage, CloneWallLineLoadStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps the original wall line load and stage keys, writing the default multiplier of 1 into
    /// the source entries where it is missing.
    /// </summary>
    public Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>>
        CloneWallLineLoadDependentDataTO(Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> dependentData) {
        var result = new Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>>();

        foreach (KeyValuePair<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> keyValuePair in dependentData) {
            result.Add(keyValuePair.Key, new Dictionary<Stage, WallLineLoadStageDependentData>());
            foreach (KeyValuePair<Stage, WallLineLoadStageDependentData> dependentDataPair in keyValuePair.Value) {
                var stage = dependentDataPair.Key;
                if (dependentDataPair.Value.Multiplier == null || !dependentDataPair.Value.Multiplier.Value.HasValue) {
                    dependentDataPair.Value.Multiplier = new PhysicalPure(1);
                }

                result[keyValuePair.Key].Add(stage, CloneWallLineLoadStageDependentData(dependentDataPair.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Copies the elevation, the two load components and the moment M into new quantity objects,
    /// with null becoming zero.
    /// </summary>
    public WallLineLoad CloneWallLineLoad(WallLineLoad wallLineLoad) {
        var newWallLineLoad = new WallLineLoad(GuidGenerator.GenerateNewGuid()) {
              Elevation = wallLineLoad.Elevation != null ? new PhysicalLength(wallLineLoad.Elevation.Value) : new PhysicalLength(0),
              Name = wallLineLoad.Name,
              Px = wallLineLoad.Px != null ? new PhysicalLoad(wallLineLoad.Px.Value) : new PhysicalLoad(0),
              Pz = wallLineLoad.Pz != null ? new PhysicalLoad(wallLineLoad.Pz.Value) : new PhysicalLoad(0),
              M = wallLineLoad.M != null ? new PhysicalMomentPerUnit(wallLineLoad.M.Value) : new PhysicalMomentPerUnit(0),
              IsConnectedToSlaveNode = wallLineLoad.IsConnectedToSlaveNode,
              IsLiveLoad = wallLineLoad.IsLiveLoad
        };

        // As for wall surcharges, an unmapped wall leaves Wall at its constructor value rather
        // than pointing at the source wall.
        if (wallMapping.ContainsKey(wallLineLoad.Wall)) {
            newWallLineLoad.Wall = wallMapping[wallLineLoad.Wall];
        }

        // Registers the clone so that CloneWallLineLoadDependentData can re-key this load's
        // per-stage data onto it.
        if (!wallLineLoadMapping.ContainsKey(wallLineLoad)) {
            wallLineLoadMapping.Add(wallLineLoad, newWallLineLoad);
        } else {
            wallLineLoadMapping[wallLineLoad] = newWallLineLoad;
        }

        return newWallLineLoad;
    }
}
