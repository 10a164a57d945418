/*
 * Holds the seismic analysis settings for one stage, together with a helper that multiplies four
 * factors into a peak horizontal soil acceleration. The constructor fills every physical quantity
 * property with a new object, so reading .Value does not fail on a null quantity, though a
 * quantity built with no argument may still hold no value. ApplySeismicLoads gates the use of
 * these settings: they take effect only when IncludeSeismicLoads is set and, if a stage is given,
 * its Id matches StageId.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModel.Model;

public class SeismicOptions : IPhysicalQuantityContainer
{
    public SeismicOptions()
    {
        // Seismic loads start switched off, so ApplySeismicLoads returns false until a caller sets
        // IncludeSeismicLoads.
        IncludeSeismicLoads = false;
        // With these four defaults, CalculateMaxHorizontalUnitAccelerationForSoil gives 1.0 × 1.0
        // × 1.0 × 0.1 = 0.1.
        BaseAccelerationCoefficient = new PhysicalPure(0.1);
        ImportanceFactor = new PhysicalPure(1.0);
        SiteSoilResponseFactor = new PhysicalPure(1.0);
        TopographicSiteResponseFactor = new PhysicalPure(1.0);

        ResponseFactorRegulationMethod = ResponseFactorRegulationMethodsEnum.Eurocode;
        IsThrustCalculatedToBottomWall = false;
        ResponseFactor = new PhysicalPure(1.0);
        Us = new PhysicalLength();
        Alpha = new PhysicalPure();
        Beta = new PhysicalPure();
        // The two vertical acceleration defaults have equal size and opposite sign, 0.5 and -0.5.
        VerticalAccelerationUphill = new PhysicalPure(0.5);
        VerticalAccelerationDownhill = new PhysicalPure(-0.5);

        IsWaterPerviousSoil = false;
        ExcessPorePressureParameter = new PhysicalPure(0.0);

        // Wall inertia is included by default, and the Wood pressure percentage starts at 1.0.
        IncludeWallInertia = true;
        SeismicMethod = SeismicMethodEnum.AUTOMATIC;
        SeismicManualMode = SeismicManualModeEnum.WOOD;
        WoodPressurePercentage = new PhysicalPure(1.0);
        B = new PhysicalPure(1.0);
        Alpha1 = new PhysicalPure(1.0);
        Alpha2 = new PhysicalPure(1.0);
        WallBehavior = WallBehaviorEnum.RIGID;
        WestergaardVerticalStep = new PhysicalLength(0.2);
        PermanentDesignDisplacement = new PhysicalLength();
        MaximumVelocity = new PhysicalVelocity();
        MaximumVelocityOnMaximumAcceleration = new PhysicalPure();
        Tc = new PhysicalVelocity();
        TcSeconds = new PhysicalTime(0.0);
        this.Ec8data = new Ec8data();

        // Per-wall capacities, Kh values and Dmax values start at zero, while both damping values
        // start at 0.05.
        ZCapacityLeftWall = new PhysicalLength(0);
        ZCapacityRightWall = new PhysicalLength(0);
        DampLeftWall = new PhysicalPure(0.05);
        DampRightWall = new PhysicalPure(0.05);
        KhLeftWall = new PhysicalPure(0.0);
        KhRightWall = new PhysicalPure(0.0);
        KhAllWalls = new PhysicalPure(0.0);
        DmaxLeftWall = new PhysicalLength(0.0);
        DmaxRightWall = new PhysicalLength(0.0);
        // KhMin, KhMax and KhStep all start at 0.05.
        KhMin = new PhysicalPure(0.05);
        KhMax = new PhysicalPure(0.05);
        KhStep = new PhysicalPure(0.05);
        MaxPushoverWallMovement = new PhysicalLength(0.0);
        SeismicPushoverDampingCriteria = SeismicPushoverDampingCriteriaEnum.NOT_PLASTIC_ACCUMULATIVE;
        ApplyWoodOnOppositeWall = false;
    }
    /// <summary>
    /// The constructor does not set StageId, so it starts at 0. ApplySeismicLoads compares it with
    /// the Id of the stage it is given.
    /// </summary>
    public int StageId { get; set; }
    public bool IncludeSeismicLoads { get; set; }

    /// <summary>
    /// The case of Eurocode 8 ag must be entered in [m/s^2]. All quantities for Israel are in [g].
    /// </summary>
    public PhysicalPure BaseAccelerationCoefficient { get; set; }
    /// <summary>
    /// gama_I
    /// </summary>
    public PhysicalPure ImportanceFactor { get; set; }
    /// <summary>
    /// Site Soil Response Factor
    /// </summary>
    public PhysicalPure SiteSoilResponseFactor { get; set; }

    /// <summary>
    /// Topographic site response
    /// </summary>
    public PhysicalPure TopographicSiteResponseFactor { get; set; }
    /// <summary>
    /// Stage # after diaphragm wall and all units considering seismic conditions active (regardless to the stage state)
    /// </summary>
    public int? MilestoneStageId { get; set; }
    /// <summary>
    /// Stages with lateral seismic on...
    /// </summary>
    public int? LeftEarthquakeStageId { get; set; }
    /// <summary>
    /// Stages with lateral seismic on...
    /// </summary>
    public int? RightEarthquakeStageId { get; set; }

    public ResponseFactorRegulationMethodsEnum ResponseFactorRegulationMethod { get; set; }

    public bool IsThrustCalculatedToBottomWall { get; set; }

    /// <summary>
    /// φo
    /// </summary>
    public PhysicalPure ResponseFactor { get; set; }
    /// <summary>
    /// us
    /// </summary>
    public PhysicalLength Us { get; set; }
    /// <summary>
    /// α
    /// </summary>
    public PhysicalPure Alpha { get; set; }
    /// <summary>
    /// β
    /// </summary>
    public PhysicalPure Beta { get; set; }
    /// <summary>
    /// Vertical acceleration av is due upwards.
    /// </summary>
    public PhysicalPure VerticalAccelerationUphill { get; set; }
    /// <summary>
    /// Vertical acceleration av is due downwards.
    /// </summary>
    public PhysicalPure VerticalAccelerationDownhill { get; set; }

    public bool IsWaterPerviousSoil { get; set; }
    /// <summary>
    /// Landslide excess pore pressure parameter
    /// </summary>
    public PhysicalPure ExcessPorePressureParameter { get; set; }
    public bool IncludeWallInertia { get; set; }
    public SeismicMethodEnum SeismicMethod { get; set; }
    public PhysicalPure WoodPressurePercentage { get; set; }
    public SeismicManualModeEnum SeismicManualMode { get; set; }
    public WallBehaviorEnum WallBehavior { get; set; }
    public PhysicalPure B { get; set; }
    public PhysicalPure Alpha1 { get; set; }
    public PhysicalPure Alpha2 { get; set; }
    public PhysicalLength WestergaardVerticalStep { get; set; }
    /// <summary>
    /// The constructor does not set this property, so it starts as the enum's zero value.
    /// </summary>
    public ResponseFactorCalculationMethodsEnum ResponseFactorCalculationMethod { get; set; }
    public PhysicalLength PermanentDesignDisplacement { get; set; }
    public PhysicalVelocity MaximumVelocity { get; set; }
    public PhysicalPure MaximumVelocityOnMaximumAcceleration { get; set; }
    public PhysicalVelocity Tc { get; set; }
    /// <summary>
    /// Control corner period
    /// </summary>
    public PhysicalTime TcSeconds { get; set; }
    public Ec8data Ec8data { get; set; }


    public PhysicalLength ZCapacityLeftWall { get; set; }
    public PhysicalLength ZCapacityRightWall { get; set; }
    public PhysicalPure KhLeftWall { get; set; }
    public PhysicalPure KhRightWall { get; set; }
    public PhysicalPure KhAllWalls { get; set; }
    public PhysicalPure DampLeftWall { get; set; }
    public PhysicalPure DampRightWall { get; set; }
    public PhysicalLength DmaxLeftWall { get; set; }
    public PhysicalLength DmaxRightWall { get; set; }
    public PhysicalPure KhMin { get; set; }
    public PhysicalPure KhMax { get; set; }
    public PhysicalPure KhStep { get; set; }

    public PhysicalLength MaxPushoverWallMovement { get; set; }
    public SeismicPushoverDampingCriteriaEnum SeismicPushoverDampingCriteria { get; set; }

    public bool ApplyWoodOnOppositeWall { get; set; }
    /// <summary>
    /// Multiplies ImportanceFactor, SiteSoilResponseFactor, TopographicSiteResponseFactor and
    /// BaseAccelerationCoefficient into one PhysicalPure. All four must hold a value. If any one is
    /// empty the method returns null rather than zero, so callers must check the result. Example:
    /// gammaI 1.2, s 1.15, topographic factor 1.0 and coefficient 0.25 give 1.2 × 1.15 × 1.0 × 0.25
    /// = 0.345.
    /// </summary>
    public PhysicalPure CalculateMaxHorizontalUnitAccelerationForSoil()
    {
        // The four quantity objects must not be null, or reading .Value throws.
        if (this.ImportanceFactor.Value.HasValue &&
            this.SiteSoilResponseFactor.Value.HasValue &&
            this.TopographicSiteResponseFactor.Value.HasValue &&
            this.BaseAccelerationCoefficient.Value.HasValue)
        {
            double gammaI = this.ImportanceFactor.Value.Value;
            double s = this.SiteSoilResponseFactor.Value.Value;
            double topographicAmplificationFactor = this.TopographicSiteResponseFactor.Value.Value;
            double baseAccelerationCoefficient = this.BaseAccelerationCoefficient.Value.Value;

            return new PhysicalPure(gammaI * s * topographicAmplificationFactor * baseAccelerationCoefficient);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns true only when IncludeSeismicLoads is set and either no stage is given or the
    /// stage's Id equals StageId. Example: with StageId 3 and IncludeSeismicLoads true, the result
    /// is true for a null stage and for stage 3, and false for stage 5.
    /// </summary>
    public bool ApplySeismicLoads(Stage stage = null)
    {
        return (stage == null || this.StageId == stage.Id) && this.IncludeSeismicLoads;
    }
}
