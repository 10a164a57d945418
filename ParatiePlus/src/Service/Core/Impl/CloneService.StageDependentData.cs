/*
 * Produces independent copies of per-stage model data: slope angles, walls, soil layers,
 * structural elements and loads, plus lists of stages and tie-backs with maps from each original
 * to its copy. Each method creates a new object, copies Active flags and plain values, and builds
 * new physical-quantity wrappers from the source's inner numeric value, so the clone gets its own
 * wrapper instances. Where a quantity is missing, several methods fill in a default; the
 * multiplier cloners also write a default of 1 back into the source. CloneWall records each source
 * wall against its latest clone in the class's wallMapping member. CloneStratigraphy returns its
 * argument unchanged.
 */
using System.Collections.Generic;
using ParatiePlus.Service.Core;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl;

public partial class CloneService : ICloneService
{

    /// <summary>
    /// Fills all eight slope-angle slots of a fresh object, covering Ka and Kp, left and right
    /// wall, uphill and downhill. Each slot gets its own new SlopeAngleData with the Modified flag
    /// copied. Every source slot must be non-null, because its BetaAngle and Modified are read
    /// without a null check; only the BetaAngle wrapper and its value may be missing.
    /// </summary>
    public SlopeStageDependentData CloneSlopeStageDependentData(SlopeStageDependentData dependentData)
    {
        SlopeStageDependentData newData = new SlopeStageDependentData();

        // The ?. makes a null BetaAngle and a BetaAngle with a null Value take the same path. For
        // example, a source angle wrapper whose Value is null yields a default-constructed
        // PhysicalAngle, not a null, so the copy's BetaAngle is always set.
        newData.SlopeAngleForKaDataLeftWallUphill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKaDataLeftWallUphill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKaDataLeftWallUphill.Modified,
        };

        newData.SlopeAngleForKaDataLeftWallDownhill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKaDataLeftWallDownhill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKaDataLeftWallDownhill.Modified,
        };


        newData.SlopeAngleForKaDataRightWallUphill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKaDataRightWallUphill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKaDataRightWallUphill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKaDataRightWallUphill.Modified,
        };

        newData.SlopeAngleForKaDataRightWallDownhill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKaDataRightWallDownhill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKaDataRightWallDownhill.Modified,
        };

        newData.SlopeAngleForKpDataLeftWallUphill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKpDataLeftWallUphill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKpDataLeftWallUphill.Modified,
        };

        newData.SlopeAngleForKpDataLeftWallDownhill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKpDataLeftWallDownhill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKpDataLeftWallDownhill.Modified,
        };

        newData.SlopeAngleForKpDataRightWallUphill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKpDataRightWallUphill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKpDataRightWallUphill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKpDataRightWallUphill.Modified,
        };

        newData.SlopeAngleForKpDataRightWallDownhill = new SlopeAngleData()
        {
            BetaAngle = dependentData.SlopeAngleForKpDataRightWallDownhill.BetaAngle?.Value != null ? new PhysicalAngle(dependentData.SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value.Value) : new PhysicalAngle(),
            Modified = dependentData.SlopeAngleForKpDataRightWallDownhill.Modified,
        };

        return newData;

    }

    /// <summary>
    /// Clones stages in list order through CloneStage and returns the new list together with a
    /// dictionary from each source stage to its clone, which lets a caller translate references to
    /// old stages into the new ones. An empty list yields an empty list and an empty map. A stage
    /// that appears twice, by the dictionary's key equality for Stage, makes Add throw
    /// ArgumentException partway through.
    /// </summary>
    private List<Stage> CloneStageList(List<Stage> stageList, out IDictionary<Stage, Stage> guidMapping)
    {
        guidMapping = new Dictionary<Stage, Stage>();
        List<Stage> newStageList = new List<Stage>();

        foreach (var stage in stageList)
        {
            var newStage = CloneStage(stage);
            guidMapping.Add(stage, newStage);
            newStageList.Add(newStage);
        }
        return newStageList;

    }

    /// <summary>
    /// Only Active is carried over; any other property of the copy keeps the value its constructor
    /// gives it.
    /// </summary>
    public WallStageDependentData CloneWallStageDependentData(WallStageDependentData data)
    {
        WallStageDependentData newData = new WallStageDependentData()
        {
            Active = data.Active,
        };
        return newData;
    }

    /// <summary>
    /// The copy keeps the source Id by passing it to the constructor rather than generating a new
    /// one. Each polygonal profile is rebuilt through PolygonXZ's copy-style constructor, in the
    /// source order.
    /// </summary>
    public SoilLayerStageDependentData CloneSoilLayerStageDependentData(SoilLayerStageDependentData data)
    {
        SoilLayerStageDependentData newData = new SoilLayerStageDependentData(data.Id);

        foreach (var polygonalProfile in data.PolygonalProfiles)
        {
            newData.PolygonalProfiles.Add(new PolygonXZ(polygonalProfile));

        }

        // The four modified-soil properties are assigned as they stand, with no new instances
        // created for them.
        newData.ModifiedSoilLeftDrive = data.ModifiedSoilLeftDrive;
        newData.ModifiedSoilLeftResistant = data.ModifiedSoilLeftResistant;
        newData.ModifiedSoilRightDrive = data.ModifiedSoilRightDrive;
        newData.ModifiedSoilRightResistant = data.ModifiedSoilRightResistant;

        return newData;
    }

    public WallElementStageDependentData CloneWallElementStageDependentData(WallElementStageDependentData data)
    {
        WallElementStageDependentData newData = new WallElementStageDependentData();

        newData.Active = data.Active;
        // The factor is copied only when both the wrapper and its value exist. In every other case
        // the copy's StiffnessFactor stays as the constructor left it.
        if (data.StiffnessFactor != null && data.StiffnessFactor.Value != null)
        {
            newData.StiffnessFactor = new PhysicalPure(data.StiffnessFactor.Value.Value);
        }

        return newData;
    }

    public CombinedWallElementStageDependentData CloneCombinedWallElementStageDependentData(CombinedWallElementStageDependentData data)
    {
        return new CombinedWallElementStageDependentData()
        {
            Active = data.Active
        };
    }

    public TieBackStageDependentData CloneTieBackStageDependentData(TieBackStageDependentData data)
    {
        TieBackStageDependentData newData = new TieBackStageDependentData();
        newData.Active = data.Active;
        if (data.NewPinit != null && data.NewPinit.Value != null) // il pinit è settato nella stage e ha un valore
        {
            newData.NewPinit = new PhysicalForce(data.NewPinit.Value.Value);
        }
        else if (data.NewPinit != null)
        {
            // A wrapper whose value is empty becomes an explicit force of 0 on the copy. A null
            // wrapper skips both branches, leaving NewPinit at its constructor default.
            newData.NewPinit = new PhysicalForce(0);
        }

        return newData;
    }

    public GeogridStageDependentData CloneGeogridStageDependentData(GeogridStageDependentData data)
    {
        return new GeogridStageDependentData()
        {
            Active = data.Active
        };
    }

    public GeopileStageDependentData CloneGeopileStageDependentData(GeopileStageDependentData data)
    {
        return new GeopileStageDependentData()
        {
            Active = data.Active
        };
    }

    public WalerStageDependentData CloneWalerStageDependentData(WalerStageDependentData data)
    {
        return new WalerStageDependentData()
        {
            Active = data.Active
        };
    }

    public StrutStageDependentData CloneStrutStageDependentData(StrutStageDependentData data)
    {
        StrutStageDependentData newData = new StrutStageDependentData();
        newData.Active = data.Active;
        // Unlike the tie-back and slab cloners, both branches assign here, so the copy always ends
        // up with its own InelasticStrain instance. It holds the source value, or a default
        // PhysicalPure when the wrapper or its value is null.
        if (data.InelasticStrain != null && data.InelasticStrain.Value != null)
        {
            newData.InelasticStrain = new PhysicalPure(data.InelasticStrain.Value.Value);
        }
        else
        {
            newData.InelasticStrain = new PhysicalPure();
        }

        return newData;
    }

    public RakerStageDependentData CloneRakerStageDependentData(RakerStageDependentData data)
    {
        return new RakerStageDependentData()
        {
            Active = data.Active
        };
    }

    public SlabStageDependentData CloneSlabStageDependentData(SlabStageDependentData data)
    {
        SlabStageDependentData newData = new SlabStageDependentData();
        newData.Active = data.Active;
        // Each of the six slab quantities follows the same three-way rule. A wrapper with a value
        // gets a new wrapper holding that value. A wrapper with a null value gets a new default
        // wrapper for LiveLoad and InelasticStrain, and an explicit 0 for X1, X2, Q1 and Q2. A
        // null wrapper leaves the copy's property at its constructor default. For example, a Q1
        // wrapper with no value becomes PhysicalPressure(0), while a LiveLoad wrapper with no
        // value becomes PhysicalPressure().
        if (data.LiveLoad != null && data.LiveLoad.Value != null)
        {
            newData.LiveLoad = new PhysicalPressure(data.LiveLoad.Value.Value);
        }
        else if (data.LiveLoad != null)
        {
            newData.LiveLoad = new PhysicalPressure();
        }

        if (data.InelasticStrain != null && data.InelasticStrain.Value != null)
        {
            newData.InelasticStrain = new PhysicalPure(data.InelasticStrain.Value.Value);
        }
        else if (data.InelasticStrain != null)
        {
            newData.InelasticStrain = new PhysicalPure();
        }

        if (data.X1 != null && data.X1.Value != null)
        {
            newData.X1 = new PhysicalPure(data.X1.Value.Value);
        }
        else if (data.X1 != null)
        {
            newData.X1 = new PhysicalPure(0);
        }

        if (data.X2 != null && data.X2.Value != null)
        {
            newData.X2 = new PhysicalPure(data.X2.Value.Value);
        }
        else if (data.X2 != null)
        {
            newData.X2 = new PhysicalPure(0);
        }

        if (data.Q1 != null && data.Q1.Value != null)
        {
            newData.Q1 = new PhysicalPressure(data.Q1.Value.Value);
        }
        else if (data.Q1 != null)
        {
            newData.Q1 = new PhysicalPressure(0);
        }

        if (data.Q2 != null && data.Q2.Value != null)
        {
            newData.Q2 = new PhysicalPressure(data.Q2.Value.Value);
        }
        else if (data.Q2 != null)
        {
            newData.Q2 = new PhysicalPressure(0);
        }


        return newData;
    }



    public SlipRestraintStageDependentData CloneSlipRestraintStageDependentData(SlipRestraintStageDependentData data)
    {
        return new SlipRestraintStageDependentData()
        {
            Active = data.Active
        };
    }

    public FixedSupportStageDependentData CloneFixedSupportStageDependentData(FixedSupportStageDependentData data)
    {
        return new FixedSupportStageDependentData()
        {
            Active = data.Active,
        };
    }

    public SpringStageDependentData CloneSpringStageDependentData(SpringStageDependentData data)
    {
        return new SpringStageDependentData()
        {
            Active = data.Active
        };
    }

    public AnnularRingStageDependentData CloneAnnularRingStageDependentData(AnnularRingStageDependentData data)
    {
        return new AnnularRingStageDependentData()
        {
            Active = data.Active
        };
    }

    PrescribedConditionStageDependentData ClonePrescribedConditionStageDependentData(PrescribedConditionStageDependentData data)
    {
        return new PrescribedConditionStageDependentData()
        {
            Active = data.Active
        };
    }

    public SurfaceSurchargeStageDependentData CloneSurfaceSurchargeStageDependentData(SurfaceSurchargeStageDependentData data)
    {
        SurfaceSurchargeStageDependentData newData = new SurfaceSurchargeStageDependentData();
        newData.Active = data.Active;
        // A null multiplier is replaced by 1 on the copy and also on the source object, so cloning
        // changes the source in this case. A multiplier wrapper whose value is null yields a
        // default PhysicalPure on the copy only, and the source is left untouched.
        if (data.Multiplier == null)
        {
            newData.Multiplier = new PhysicalPure(1);
            data.Multiplier = new PhysicalPure(1);
        }
        else
            newData.Multiplier = data.Multiplier.Value != null ? new PhysicalPure(data.Multiplier.Value.Value) : new PhysicalPure();

        return newData;
    }

    SurfaceLineLoadStageDependentData CloneSurfaceLineLoadStageDependentData(SurfaceLineLoadStageDependentData data)
    {
        return new SurfaceLineLoadStageDependentData()
        {
            Active = data.Active
        };
    }

    public WallSurchargeStageDependentData CloneWallSurchargeStageDependentData(WallSurchargeStageDependentData data)
    {
        WallSurchargeStageDependentData newData = new WallSurchargeStageDependentData();
        newData.Active = data.Active;
        if (data.Multiplier == null)
        {
            newData.Multiplier = new PhysicalPure(1);
            // Same rule as for surface surcharges: a missing multiplier becomes 1 on both copy and
            // source. An existing one is copied into a new instance.
            data.Multiplier = new PhysicalPure(1);
        }
        else
            newData.Multiplier = data.Multiplier.Value != null ? new PhysicalPure(data.Multiplier.Value.Value) : new PhysicalPure();

        return newData;
    }


    public WallLineLoadStageDependentData CloneWallLineLoadStageDependentData(WallLineLoadStageDependentData data)
    {
        WallLineLoadStageDependentData newData = new WallLineLoadStageDependentData();
        newData.Active = data.Active;
        if (data.Multiplier == null)
        {
            newData.Multiplier = new PhysicalPure(1);
            // Same rule again: the source gets a default multiplier of 1 when it has none, and an
            // existing multiplier is copied, not shared.
            data.Multiplier = new PhysicalPure(1);
        }
        else
            newData.Multiplier = data.Multiplier.Value != null ? new PhysicalPure(data.Multiplier.Value.Value) : new PhysicalPure();

        return newData;
    }

    /// <summary>
    /// No copy is made; the caller receives the same Stratigraphy instance it passed in, so the
    /// original and the clone share it.
    /// </summary>
    Stratigraphy CloneStratigraphy(Stratigraphy stratigraphy)
    {
        return stratigraphy;
    }

    /// <summary>
    /// Works like the stage-list cloner: clones in order through CloneTieBack and returns an
    /// original-to-clone map alongside the list. A tie-back that occurs twice makes Add throw.
    /// </summary>
    private List<TieBack> CloneTieBackList(List<TieBack> tieBackList, out IDictionary<TieBack, TieBack> guidMapping)
    {
        guidMapping = new Dictionary<TieBack, TieBack>();
        List<TieBack> newTieBackList = new List<TieBack>();

        foreach (var tieBack in tieBackList)
        {
            TieBack newTieBack = CloneTieBack(tieBack);
            guidMapping.Add(tieBack, newTieBack);
            newTieBackList.Add(newTieBack);
        }

        return newTieBackList;
    }

    /// <summary>
    /// Copies the name, placement and enabled flag from the source. The copy's X and ExitCosine are
    /// built from the source values, so both source wrappers must be non-null. The copy gets a
    /// fresh Id from GuidGenerator instead of the source's Id.
    /// </summary>
    Wall CloneWall(Wall wall)
    {
        var clone = new Wall(wall.Name);

        clone.Id = GuidGenerator.GenerateNewGuid();
        clone.X = new PhysicalLength(wall.X.Value);
        clone.WallPlacement = wall.WallPlacement;
        clone.ExitCosine = new PhysicalPure(wall.ExitCosine.Value);
        clone.IsEnabled = wall.IsEnabled;

        // Either branch leaves wallMapping[wall] pointing at this clone. Cloning the same wall
        // again overwrites the earlier entry instead of throwing, so the map always refers to the
        // most recent copy.
        if (!wallMapping.ContainsKey(wall))
            wallMapping.Add(wall, clone);
        else
            wallMapping[wall] = clone;

        return clone;
    }

}
