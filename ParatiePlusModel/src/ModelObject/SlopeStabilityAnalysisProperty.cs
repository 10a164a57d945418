/*
 * Holds the inputs of a slope stability analysis: the calculation method, slice width and
 * iteration limits, how trial surfaces are generated and the parameters of each generation mode,
 * options for inter-slice forces and geopiles, and seismic coefficients. Most properties are left
 * null or false for the caller to fill; only a few get defaults in the constructors.
 */
using System;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SlopeStabilityAnalysisProperty : BaseModelObject
    {
        /// <summary>
        /// Defaults are the BISHOP method, DeltaSlice 0.2, 40 iterations, CENTER_RADIUS surfaces,
        /// FsTolerance 0.0001 and NoReflexAngle false.
        /// </summary>
        public SlopeStabilityAnalysisProperty()
        {
            SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;
            DeltaSlice = new PhysicalQuantities.PhysicalLength(0.2);
            MaxIterationsNumber = new PhysicalQuantities.PhysicalPure(40);
            CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.CENTER_RADIUS;
            FsTolerance = new PhysicalQuantities.PhysicalPure(0.0001);
            NoReflexAngle = false;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so FsTolerance keeps 0.0001; the method, slice
        /// width, iteration count, surface method and NoReflexAngle are then set again to the same
        /// values. Of the flags set here, only Apply_FS_to_GeoElements differs from the bool
        /// default, being true.
        /// </summary>
        public SlopeStabilityAnalysisProperty(Int32 id, Project project)
            : this()
        {
            Id = id;
            SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;
            DeltaSlice = new PhysicalQuantities.PhysicalLength(0.2);
            MaxIterationsNumber = new PhysicalQuantities.PhysicalPure(40);
            CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.CENTER_RADIUS;
            NoReflexAngle = false;
            NoInterSliceTraction = false;
            AdjustInterSliceForces = false;
            Apply_FS_to_GeoElements = true;
            ContinueUponGeopileIssues = false;
            AddWaterPressuresToGeopiles = false;
            WriteGeopileInfo = false;
            UseGeneralDralelixPilesAlgorithm = false;
        }
        /// <summary>
        /// Neither constructor sets Active, CheckSliceBaseVSActivePassiveWedge or GoldenSearch, so
        /// they start false.
        /// </summary>
        public bool Active { get; set; }
        public Boolean CheckSliceBaseVSActivePassiveWedge { get; set; }
        public Boolean GoldenSearch { get; set; }
        public Boolean NoInterSliceTraction { get; set; }
        public Boolean AdjustInterSliceForces { get; set; }
        public bool ContinueUponGeopileIssues { get; set; }
        public bool AddWaterPressuresToGeopiles { get; set; }
        public bool WriteGeopileInfo { get; set; }
        public bool UseGeneralDralelixPilesAlgorithm { get; set; }


        public Boolean NoReflexAngle { get; set; }
        public Boolean Apply_FS_to_GeoElements { get; set; }
        public SlopeStabilityMethodTypeEnum SlopeStabilityMethod { get; set; }
        public CriticalSurfaceMethodTypeEnum CriticalSurfaceMethod { get; set; }
        public PhysicalQuantities.PhysicalLength DeltaSlice { get; set; }
        public PhysicalQuantities.PhysicalPure MaxIterationsNumber { get; set; }
        /// <summary>
        /// WallContributions and ShapeFunctionType start at their enum default members; the
        /// quantity and list properties below that get no default in the constructors start null.
        /// </summary>
        public SlopeStabilityWallContributionTypeEnum WallContributions { get; set; }
        public PhysicalQuantities.PhysicalPure RadiusNumber { get; set; }
        public PhysicalQuantities.PhysicalLength MaxRadius { get; set; }
        public ShapeFunctionsTypeEnum ShapeFunctionType { get; set; }
        public PhysicalQuantities.PhysicalPure FsTolerance { get; set; }
        public PhysicalQuantities.PhysicalPure Constant { get; set; }
        public PhysicalQuantities.PhysicalPure Nu { get; set; }
        public PhysicalQuantities.PhysicalPure Mu { get; set; }
        /// <summary>
        /// Point list for a generic surface shape; null until assigned.
        /// </summary>
        public List<PointXZ> GenericShape { get; set; }
        public PhysicalQuantities.PhysicalLength X { get; set; }
        public PhysicalQuantities.PhysicalLength Z { get; set; }
        public PhysicalQuantities.PhysicalLength MinR { get; set; }
        public PhysicalQuantities.PhysicalLength MaxR { get; set; }
        public PhysicalQuantities.PhysicalPure IntervalRadiusNumber { get; set; }
        public PhysicalQuantities.PhysicalLength XStartIntervalLeft { get; set; }
        public PhysicalQuantities.PhysicalLength XStartIntervalRight { get; set; }
        public PhysicalQuantities.PhysicalLength XEndIntervalLeft { get; set; }
        public PhysicalQuantities.PhysicalLength XEndIntervalRight { get; set; }
        /// <summary>
        /// Three point lists of segments, one overall and one each for a top and a bottom region;
        /// all null until assigned.
        /// </summary>
        public List<PointXZ> CriticalSurfaceSegments { get; set; }
        public List<PointXZ> TopRegionCriticalSurfaceSegments { get; set; }
        public List<PointXZ> BottomRegionCriticalSurfaceSegments { get; set; }
        public PhysicalQuantities.PhysicalPure StartIntervalNumber { get; set; }
        public PhysicalQuantities.PhysicalPure EndIntervalNumber { get; set; }
        public PhysicalQuantities.PhysicalLength MaxRadiusGrid { get; set; }
        public PhysicalQuantities.PhysicalLength ZminForMaxRadiusGrid { get; set; }
        public PhysicalQuantities.PhysicalLength DminForMinRadiusGrid { get; set; }
        public PhysicalQuantities.PhysicalPure RadiusNumberGrid { get; set; }
        public PhysicalQuantities.PhysicalPure GridDensity { get; set; }
        /// <summary>
        /// Four points A to D; no relation among them is enforced here.
        /// </summary>
        public PointXZ PointA { get; set; }
        public PointXZ PointB { get; set; }
        public PointXZ PointC { get; set; }
        public PointXZ PointD { get; set; }
        public List<PointGrid> PolylinePointGrids { get; set; }
        public PhysicalQuantities.PhysicalPure MaxNumberOfPolylineSurfaces { get; set; }
        /// <summary>
        /// Nothing in this class reads IsSeismic, so Kv and the other coefficients keep whatever
        /// values the caller sets, whatever the flag holds.
        /// </summary>
        public Boolean IsSeismic { get; set; }
        public PhysicalQuantities.PhysicalPure Kv { get; set; }
        public PhysicalQuantities.PhysicalPure ExcessPorePressureParameter { get; set; }
        public PhysicalQuantities.PhysicalPure BaseAccelerationCoefficient { get; set; }
        public PhysicalQuantities.PhysicalPure Beta { get; set; }
    }
}
