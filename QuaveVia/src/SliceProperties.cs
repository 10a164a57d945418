/*
 * Holds the geometry, loads, soil strength and water pressures of one slice, with x positions at
 * its two edges and z values at each edge on two lines named CS and TL. Most values are plain
 * settable properties filled by other code, and the parameterless constructor only creates the
 * reinforcement and geopile lists, leaving every quantity null. getLength reads edge lengths from
 * these fields. addFx accumulates x-direction dead and live forces into a resultant with its
 * height, so repeated calls merge many contributions.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia;

/// <summary>
/// This class describes a slice
/// </summary>
public class SliceProperties
{
    /// <summary>
    /// Initializes a new instance of the SliceProperties class in the standard constructor
    /// </summary>
    public SliceProperties()
    {
        this.ReinforcementList = new List<SliceReinforcementProperties>();
        this.GeopileList = new List<Geopile>();
    }

    /// <summary>
    /// Sets both edge x positions, the CS and TL z values at each edge, the two shape function
    /// values and the base water pressure, and defaults the base material to undrained clay
    /// behaviour; loads, strength and derived geometry stay null until assigned.
    /// </summary>
    public SliceProperties(double xIn, double xFin, double zInCS, double zFinCS, double zInTL, double zFinTL, double shape_function_left, double shapefunction_right, PhysicalPressure baseWaterPressure)
    {
        this.X_Initial_CS = new PhysicalLength(xIn);
        this.X_Final_CS = new PhysicalLength(xFin);
        this.Z_Initial_CS = new PhysicalLength(zInCS);
        this.Z_Final_CS = new PhysicalLength(zFinCS);
        this.Z_Initial_TL = new PhysicalLength(zInTL);
        this.Z_Final_TL = new PhysicalLength(zFinTL);
        this.ShapeFunctionLeft = shape_function_left;
        this.ShapeFunctionRight = shapefunction_right;
        this.BaseWaterPressure = baseWaterPressure;
        this.BaseSliceMaterialClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
        this.ReinforcementList = new List<SliceReinforcementProperties>();
        this.GeopileList = new List<Geopile>();
    }

    /// <summary>
    /// Selects which edge getLength measures.
    /// </summary>
    public enum side
    {
        top,
        bottom,
        left,
        right
    }

    public PhysicalLength X_Initial_CS { get; set; }

    public PhysicalLength X_Final_CS { get; set; }

    /// <summary>
    /// The TL line shares the CS x positions, so only the z values differ between the two; setting
    /// X_Initial_CS moves both.
    /// </summary>
    public PhysicalLength X_Initial_TL => this.X_Initial_CS;

    public PhysicalLength X_Final_TL => this.X_Final_CS;

    public PhysicalLength Z_Initial_CS { get; set; }

    public PhysicalLength Z_Final_CS { get; set; }

    public PhysicalLength Z_Initial_TL { get; set; }

    public PhysicalLength Z_Final_TL { get; set; }

    public PhysicalLength AverageHeight { get; set; }

    public PhysicalLength CentroidHeight { get; set; }

    public PointXZ MiddleBottomPoint { get; set; }

    public PhysicalLength DeltaL { get; set; }

    public PhysicalLength DeltaLTop { get; set; }

    public PhysicalLength Width { get; set; }

    public PhysicalAngle AlfaI { get; set; }

    public PhysicalLoad Weight { get; set; }

    public PhysicalLength Xcentroid { get; set; }

    public PhysicalLength Zcentroid { get; set; }

    public SoilLayer SoilBase { get; set; }

    public PhysicalPressure Cohesion { get; set; }

    public PhysicalAngle Friction { get; set; }

    public double ShapeFunctionLeft { get; set; }

    public double ShapeFunctionRight { get; set; }

    public PhysicalPressure BaseWaterPressure { get; set; }

    public PhysicalPure BaseWaterPressureEccentricity { get; set; }

    public PhysicalPressure SurfaceWaterPressure { get; set; }

    public PhysicalPure SurfaceWaterPressureEccentricity { get; set; }

    public PhysicalLoad Fbx { get; set; }

    public PhysicalLoad Fbz { get; set; }

    public PhysicalLoad Fx { get; set; }

    public PhysicalLength zFx { get; set; }

    public PhysicalLoad FxDeadLoad { get; set; }

    public PhysicalLength zFxDeadLoad { get; set; }

    public PhysicalLoad FxLiveLoad { get; set; }

    public PhysicalLength zFxLiveLoad { get; set; }

    public PhysicalLoad BaseNormalReaction { get; set; }

    public PhysicalLoad MobilizedShear { get; set; }

    public PhysicalLoad ExternalLiveSurcharge { get; set; }

    public PhysicalLoad ExternalDeadSurcharge { get; set; }

    public PhysicalLoad LivePointLoadLeft { get; set; }

    public PhysicalLoad DeadPointLoadLeft { get; set; }

    public PhysicalLoad LivePointLoadRight { get; set; }

    public PhysicalLoad DeadPointLoadRight { get; set; }

    public bool HasReinforcement { get; set; }

    public List<SliceReinforcementProperties> ReinforcementList { get; set; }

    public List<Geopile> GeopileList { get; set; }

    public PhysicalAngle Delta { get; set; }

    public PhysicalAngle Beta { get; set; }

    public double Kv { get; set; }

    public double Kh { get; set; }

    public List<PointXZ> ListPointForDrawing { get; set; }

    public PhysicalLoad El { get; set; }

    public PhysicalLoad Er { get; set; }

    public PhysicalLoad Xl { get; set; }

    public PhysicalLoad Xr { get; set; }

    public PhysicalArea Area { get; set; }

    public SoilClayBehaviourEnum BaseSliceMaterialClayBehaviour { get; set; }

    public string Info { get; set; }

    public void SwapLeftRight()
    {
    }

    /// <summary>
    /// Returns an edge length: left and right are the vertical gaps between TL and CS at that edge,
    /// while top and bottom are the stored DeltaLTop and DeltaL. The quantities it reads must be
    /// set before calling.
    /// </summary>
    public double getLength(side s)
    {
        double result;

        switch (s)
        {
            case side.left:
                {
                    result = Math.Abs(this.Z_Initial_TL!.Value!.Value - this.Z_Initial_CS!.Value!.Value);
                    // Gaps smaller than the shared tolerance snap to zero, so an edge where TL and
                    // CS meet up to rounding reports no length rather than a tiny residue.
                    if (result < PelderoConstants.Tolerance)
                    {
                        result = 0;
                    }

                    return result;
                }

            case side.right:
                {
                    result = Math.Abs(this.Z_Final_TL!.Value!.Value - this.Z_Final_CS!.Value!.Value);
                    if (result < PelderoConstants.Tolerance)
                    {
                        result = 0;
                    }

                    return result;
                }

            case side.top:
                {
                    return this.DeltaLTop!.Value!.Value;
                }

            case side.bottom:
                {
                    return this.DeltaL!.Value!.Value;
                }
        }

        // Reached only for a value outside the four named sides, which yields zero.
        return 0;
    }

    /// <summary>
    /// Adds a force df acting at height zdf to the live or dead resultant, keeping the resultant's
    /// height as the force-weighted mean of all contributions; a missing resultant or height starts
    /// at zero.
    /// </summary>
    public void addFx(double df, double zdf, bool isLiveLoad)
    {
        if (isLiveLoad)
        {
            if (this.FxLiveLoad == null)
            {
                this.FxLiveLoad = new(0);
            }

            if (this.zFxLiveLoad == null)
            {
                this.zFxLiveLoad = new(0);
            }

            // This is the moment of the current resultant about z=0 plus that of the new force;
            // for example, 10 at z=2 plus df=5 at zdf=8 gives 60, a resultant of 15 and a new
            // height of 4.
            double ptmp = this.FxLiveLoad * this.zFxLiveLoad + (df * zdf);
            this.FxLiveLoad = new PhysicalLoad(this.FxLiveLoad + df);
            // When contributions cancel, the height is undefined, so both force and height reset
            // to zero instead of dividing by a near-zero force.
            if (Math.Abs(this.FxLiveLoad.Value.Value) < PelderoConstants.Tolerance)
            {
                this.FxLiveLoad = new PhysicalLoad(0d);
                this.zFxLiveLoad = new PhysicalLength(0d);
            }
            else
            {
                this.zFxLiveLoad = new PhysicalLength(ptmp / this.FxLiveLoad);
            }
        }
        else
        {
            if (this.FxDeadLoad == null)
            {
                this.FxDeadLoad = new(0);
            }

            if (this.zFxDeadLoad == null)
            {
                this.zFxDeadLoad = new(0);
            }

            // Same moment balance as for live loads, applied to the dead-load pair.
            double ptmp = this.FxDeadLoad * this.zFxDeadLoad + (df * zdf);
            this.FxDeadLoad = new PhysicalLoad(this.FxDeadLoad + df);
            // A near-zero dead resultant resets its height to zero as well, avoiding the division
            // below.
            if (Math.Abs(this.FxDeadLoad.Value.Value) < PelderoConstants.Tolerance)
            {
                this.FxDeadLoad = new PhysicalLoad(0d);
                this.zFxDeadLoad = new PhysicalLength(0d);
            }
            else
            {
                this.zFxDeadLoad = new PhysicalLength(ptmp / this.FxDeadLoad);
            }
        }
    }
}
