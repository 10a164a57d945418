/*
 * Converts slope-stability analysis settings between the model object and its transfer object,
 * copies a transfer object, and compares settings value by value. CreateTO builds a transfer
 * object from a model object, CreateMO builds a model object back from a transfer object, and
 * Clone copies a transfer object. Each of the three gives the new object the source's Id and the
 * project currently returned by ServiceLocator. Physical quantities, points and point grids are
 * rebuilt as new objects, point lists pass through CloneService, and a missing value is replaced
 * by a default. EqualsByContent walks the settings in a fixed order and returns false at the first
 * difference, so callers can tell whether an edited copy differs from a model object.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer-object form of the slope-stability settings: it inherits the settings of the model
    /// class and adds VertexGridDensity. Values move in and out only through explicit
    /// field-by-field code in Clone, CreateTO, CreateMO and EqualsByContent. A setting added to the
    /// base class has to be added to all four by hand, or it will be dropped when copying and
    /// ignored when comparing.
    /// </summary>
    public class SlopeStabilityAnalysisPropertyTO : SlopeStabilityAnalysisProperty
    {
        /// <summary>
        /// Default density for vertex grids; Clone falls back to 2 when it is null. CreateTO never
        /// assigns it, so a transfer object built from a model object starts with it null until
        /// something sets it, and CreateMO does not assign it on the model object it builds.
        /// </summary>
        public PhysicalPure VertexGridDensity { get; set; }

        /// <summary>
        /// Parameterless constructor for callers that fill in every setting afterwards; it only
        /// passes through to the base constructor.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO() : base()
        {
        }

        /// <summary>
        /// Binds the settings to an id and a project through the base constructor. Clone, CreateTO
        /// and CreateMO all go through this form, passing the source Id and the project from
        /// MainModelService.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO(int id, Project project) : base(id, project)
        {
        }

        /// <summary>
        /// Declared with new, so it hides the base Clone instead of overriding it: it runs only
        /// when called through a SlopeStabilityAnalysisPropertyTO reference, and a call through a
        /// SlopeStabilityAnalysisProperty reference reaches the base method instead.
        /// </summary>
        public new SlopeStabilityAnalysisPropertyTO Clone()
        {
            // The project comes from MainModelService rather than from this instance, while the Id
            // is kept, so the copy stands for the same settings within the currently loaded
            // project.
            var selectedProjectProperties = ServiceLocator.MainModelService.GetProject();
            SlopeStabilityAnalysisPropertyTO clone = new SlopeStabilityAnalysisPropertyTO(this.Id, selectedProjectProperties);

            // Flags and selections are assigned directly. Each quantity below is rebuilt from its
            // Value, so editing a wrapper on the copy cannot change the wrapper held by this
            // instance.
            clone.Active = this.Active;
            // Segment lists are copied through CloneService, and a null list is replaced by a new
            // empty list. Example: a null BottomRegionCriticalSurfaceSegments gives the copy a
            // List<PointXZ> with Count 0 instead of null.
            clone.BottomRegionCriticalSurfaceSegments = this.BottomRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(this.BottomRegionCriticalSurfaceSegments) : new List<PointXZ>();
            clone.CriticalSurfaceMethod = this.CriticalSurfaceMethod;
            clone.CriticalSurfaceSegments = this.CriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(this.CriticalSurfaceSegments) : new List<PointXZ>();
            // A missing quantity becomes a default-constructed PhysicalPure or PhysicalLength,
            // whose starting value is set by those classes. An explicit number is passed only
            // where one appears further down: 10, 100, 0 and 2. Example: a RadiusNumber holding 12
            // becomes a new PhysicalPure(12).
            clone.RadiusNumber = this.RadiusNumber != null ? new PhysicalPure(this.RadiusNumber.Value) : new PhysicalPure();
            clone.DeltaSlice = this.DeltaSlice != null ? new PhysicalLength(this.DeltaSlice.Value) : new PhysicalLength();
            clone.MaxIterationsNumber = this.MaxIterationsNumber != null ? new PhysicalPure(this.MaxIterationsNumber.Value) : new PhysicalPure();
            clone.CheckSliceBaseVSActivePassiveWedge = this.CheckSliceBaseVSActivePassiveWedge;
            clone.GoldenSearch = this.GoldenSearch;
            clone.NoReflexAngle = this.NoReflexAngle;
            clone.NoInterSliceTraction = this.NoInterSliceTraction;
            clone.AdjustInterSliceForces = this.AdjustInterSliceForces;
            clone.ContinueUponGeopileIssues = this.ContinueUponGeopileIssues;
            clone.AddWaterPressuresToGeopiles = this.AddWaterPressuresToGeopiles;
            clone.WriteGeopileInfo = this.WriteGeopileInfo;
            clone.UseGeneralDralelixPilesAlgorithm = this.UseGeneralDralelixPilesAlgorithm;
            clone.Apply_FS_to_GeoElements = this.Apply_FS_to_GeoElements;
            clone.MaxRadius = this.MaxRadius != null ? new PhysicalLength(this.MaxRadius.Value) : new PhysicalLength();
            clone.MaxR = this.MaxR != null ? new PhysicalLength(this.MaxR.Value) : new PhysicalLength();
            clone.MinR = this.MinR != null ? new PhysicalLength(this.MinR.Value) : new PhysicalLength();
            clone.ShapeFunctionType = this.ShapeFunctionType;
            clone.SlopeStabilityMethod = this.SlopeStabilityMethod;
            clone.TopRegionCriticalSurfaceSegments = this.TopRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(this.TopRegionCriticalSurfaceSegments) : new List<PointXZ>();
            clone.X = this.X != null ? new PhysicalLength(this.X.Value) : new PhysicalLength();
            clone.XEndIntervalLeft = this.XEndIntervalLeft != null ? new PhysicalLength(this.XEndIntervalLeft.Value) : new PhysicalLength();
            clone.XEndIntervalRight = this.XEndIntervalRight != null ? new PhysicalLength(this.XEndIntervalRight.Value) : new PhysicalLength();
            clone.XStartIntervalLeft = this.XStartIntervalLeft != null ? new PhysicalLength(this.XStartIntervalLeft.Value) : new PhysicalLength();
            clone.XStartIntervalRight = this.XStartIntervalRight != null ? new PhysicalLength(this.XStartIntervalRight.Value) : new PhysicalLength();
            clone.IntervalRadiusNumber = this.IntervalRadiusNumber != null ? new PhysicalPure(this.IntervalRadiusNumber.Value) : new PhysicalPure();
            clone.StartIntervalNumber = this.StartIntervalNumber != null ? new PhysicalPure(this.StartIntervalNumber.Value) : new PhysicalPure();
            clone.EndIntervalNumber = this.EndIntervalNumber != null ? new PhysicalPure(this.EndIntervalNumber.Value) : new PhysicalPure();
            clone.Z = this.Z != null ? new PhysicalLength(this.Z.Value) : new PhysicalLength();
            clone.Constant = this.Constant != null ? new PhysicalPure(this.Constant.Value) : new PhysicalPure();
            clone.Nu = this.Nu != null ? new PhysicalPure(this.Nu.Value) : new PhysicalPure();
            clone.Mu = this.Mu != null ? new PhysicalPure(this.Mu.Value) : new PhysicalPure();
            clone.FsTolerance = this.FsTolerance != null ? new PhysicalPure(this.FsTolerance.Value) : new PhysicalPure();
            // An existing point is rebuilt through the PointXZ copy constructor. A missing point
            // becomes a new PointXZ made from two default-constructed lengths, so the copy always
            // holds four points.
            clone.PointA = this.PointA != null ? new PointXZ(this.PointA) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            clone.PointB = this.PointB != null ? new PointXZ(this.PointB) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            clone.PointC = this.PointC != null ? new PointXZ(this.PointC) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            clone.PointD = this.PointD != null ? new PointXZ(this.PointD) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            clone.MaxRadiusGrid = this.MaxRadiusGrid != null ? new PhysicalLength(this.MaxRadiusGrid.Value) : new PhysicalLength();
            clone.DminForMinRadiusGrid = this.DminForMinRadiusGrid != null ? new PhysicalLength(this.DminForMinRadiusGrid.Value) : new PhysicalLength();
            clone.ZminForMaxRadiusGrid = this.ZminForMaxRadiusGrid != null ? new PhysicalLength(this.ZminForMaxRadiusGrid.Value) : new PhysicalLength();
            // GridDensity and RadiusNumberGrid default to 10, and MaxNumberOfPolylineSurfaces to
            // 100, when unset. CreateTO and CreateMO use the same three numbers.
            clone.GridDensity = this.GridDensity != null ? new PhysicalPure(this.GridDensity.Value) : new PhysicalPure(10);
            clone.RadiusNumberGrid = this.RadiusNumberGrid != null ? new PhysicalPure(this.RadiusNumberGrid.Value) : new PhysicalPure(10);
            clone.MaxNumberOfPolylineSurfaces = this.MaxNumberOfPolylineSurfaces != null ? new PhysicalPure(this.MaxNumberOfPolylineSurfaces.Value) : new PhysicalPure(100);
            // WallContributions is assigned as it stands, without being rebuilt.
            clone.WallContributions = this.WallContributions;
            clone.BaseAccelerationCoefficient = this.BaseAccelerationCoefficient != null ? new PhysicalPure(this.BaseAccelerationCoefficient.Value) : new PhysicalPure();
            // Beta falls back to an explicit PhysicalPure(0) when unset, rather than to the
            // default-constructed wrapper used for the other seismic coefficients.
            clone.Beta = this.Beta != null ? new PhysicalPure(this.Beta.Value) : new PhysicalPure(0);
            clone.Kv = this.Kv != null ? new PhysicalPure(this.Kv.Value) : new PhysicalPure();

            clone.IsSeismic = this.IsSeismic;
            clone.ExcessPorePressureParameter = this.ExcessPorePressureParameter != null ? new PhysicalPure(this.ExcessPorePressureParameter.Value) : new PhysicalPure();

            // VertexGridDensity defaults to 2, the same number each point grid below uses for a
            // missing Density.
            clone.VertexGridDensity = this.VertexGridDensity != null ? new PhysicalPure(this.VertexGridDensity.Value) : new PhysicalPure(2);

            // A new list is always assigned before filling. A null source list therefore leaves an
            // empty list on the copy, and the copy never shares this instance's list object.
            clone.PolylinePointGrids = new List<PointGrid>();

            // Without this check a null PolylinePointGrids would throw when enumerated; when it is
            // null, the empty list assigned just above is kept.
            if (PolylinePointGrids != null)
                foreach (var item in PolylinePointGrids)
                {
                    // Each grid is rebuilt field by field. Point, Width and Height are read
                    // without null checks, so every source grid must have them set, while a
                    // missing Density falls back to 2. Example: a grid with Width 5, Height 3 and
                    // Density null becomes a new grid with Width 5, Height 3 and Density 2.
                    clone.PolylinePointGrids
                        .Add(new PointGrid()
                        {
                            Point = new PointXZ(item.Point),
                            Width = new PhysicalLength(item.Width.Value),
                            Height = new PhysicalLength(item.Height.Value),
                            Density = item.Density != null ? new PhysicalPure(item.Density.Value) : new PhysicalPure(2),
                        });
                }


            // The copy is independent of this instance except for values assigned directly (flags,
            // selections and WallContributions) and whatever CloneService returns for the segment
            // lists.
            return clone;
        }

        /// <summary>
        /// Builds a transfer object from a model object, copying each base setting and filling
        /// defaults wherever the model holds null. modelObject must not be null, because its Id is
        /// read to construct the result. VertexGridDensity is not assigned here.
        /// </summary>
        public static SlopeStabilityAnalysisPropertyTO CreateTO(SlopeStabilityAnalysisProperty modelObject)
        {
            // The current stage is read up front but used only as the fallback for
            // ZminForMaxRadiusGrid. When that field is null, the chain
            // CurrentStage.Parent.ZMin.Value.Value is dereferenced, so it must be fully populated
            // or the call throws.
            Stage selectedStage = ServiceLocator.ApplicationService.CurrentStage;

            var selectedProjectProperties = ServiceLocator.MainModelService.GetProject();
            // The transfer object takes the model's Id and the current project, which keeps the
            // two objects paired across a later CreateMO.
            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO = new SlopeStabilityAnalysisPropertyTO(modelObject.Id, selectedProjectProperties);

            slopeStabilityAnalysisPropertyTO.Active = modelObject.Active;
            slopeStabilityAnalysisPropertyTO.BottomRegionCriticalSurfaceSegments = modelObject.BottomRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(modelObject.BottomRegionCriticalSurfaceSegments) : new List<PointXZ>();
            slopeStabilityAnalysisPropertyTO.CriticalSurfaceMethod = modelObject.CriticalSurfaceMethod;
            slopeStabilityAnalysisPropertyTO.CriticalSurfaceSegments = modelObject.CriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(modelObject.CriticalSurfaceSegments) : new List<PointXZ>();
            // Rebuilding from Value gives the transfer object its own wrappers. Example: a model
            // RadiusNumber of 12 becomes a new PhysicalPure(12), and a null one becomes a default
            // PhysicalPure.
            slopeStabilityAnalysisPropertyTO.RadiusNumber = modelObject.RadiusNumber != null ? new PhysicalPure(modelObject.RadiusNumber.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.DeltaSlice = modelObject.DeltaSlice != null ? new PhysicalLength(modelObject.DeltaSlice.Value) : new PhysicalLength();
            // When the model has no iteration limit, the transfer object starts with 40
            // iterations.
            slopeStabilityAnalysisPropertyTO.MaxIterationsNumber = modelObject.MaxIterationsNumber != null ? new PhysicalPure(modelObject.MaxIterationsNumber.Value) : new PhysicalPure(40);
            slopeStabilityAnalysisPropertyTO.CheckSliceBaseVSActivePassiveWedge = modelObject.CheckSliceBaseVSActivePassiveWedge;
            slopeStabilityAnalysisPropertyTO.GoldenSearch = modelObject.GoldenSearch;
            slopeStabilityAnalysisPropertyTO.NoReflexAngle = modelObject.NoReflexAngle;
            slopeStabilityAnalysisPropertyTO.NoInterSliceTraction = modelObject.NoInterSliceTraction;
            slopeStabilityAnalysisPropertyTO.AdjustInterSliceForces = modelObject.AdjustInterSliceForces;
            slopeStabilityAnalysisPropertyTO.AddWaterPressuresToGeopiles = modelObject.AddWaterPressuresToGeopiles;
            slopeStabilityAnalysisPropertyTO.UseGeneralDralelixPilesAlgorithm = modelObject.UseGeneralDralelixPilesAlgorithm;
            slopeStabilityAnalysisPropertyTO.WriteGeopileInfo = modelObject.WriteGeopileInfo;
            slopeStabilityAnalysisPropertyTO.ContinueUponGeopileIssues = modelObject.ContinueUponGeopileIssues;
            slopeStabilityAnalysisPropertyTO.Apply_FS_to_GeoElements = modelObject.Apply_FS_to_GeoElements;
            slopeStabilityAnalysisPropertyTO.MaxRadius = modelObject.MaxRadius != null ? new PhysicalLength(modelObject.MaxRadius.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.MaxR = modelObject.MaxR != null ? new PhysicalLength(modelObject.MaxR.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.MinR = modelObject.MinR != null ? new PhysicalLength(modelObject.MinR.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.ShapeFunctionType = modelObject.ShapeFunctionType;
            slopeStabilityAnalysisPropertyTO.SlopeStabilityMethod = modelObject.SlopeStabilityMethod;
            slopeStabilityAnalysisPropertyTO.TopRegionCriticalSurfaceSegments = modelObject.TopRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(modelObject.TopRegionCriticalSurfaceSegments) : new List<PointXZ>();
            slopeStabilityAnalysisPropertyTO.X = modelObject.X != null ? new PhysicalLength(modelObject.X.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.XEndIntervalLeft = modelObject.XEndIntervalLeft != null ? new PhysicalLength(modelObject.XEndIntervalLeft.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.XEndIntervalRight = modelObject.XEndIntervalRight != null ? new PhysicalLength(modelObject.XEndIntervalRight.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.XStartIntervalLeft = modelObject.XStartIntervalLeft != null ? new PhysicalLength(modelObject.XStartIntervalLeft.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.XStartIntervalRight = modelObject.XStartIntervalRight != null ? new PhysicalLength(modelObject.XStartIntervalRight.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.IntervalRadiusNumber = modelObject.IntervalRadiusNumber != null ? new PhysicalPure(modelObject.IntervalRadiusNumber.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.StartIntervalNumber = modelObject.StartIntervalNumber != null ? new PhysicalPure(modelObject.StartIntervalNumber.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.EndIntervalNumber = modelObject.EndIntervalNumber != null ? new PhysicalPure(modelObject.EndIntervalNumber.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength();
            slopeStabilityAnalysisPropertyTO.Constant = modelObject.Constant != null ? new PhysicalPure(modelObject.Constant.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.Nu = modelObject.Nu != null ? new PhysicalPure(modelObject.Nu.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.Mu = modelObject.Mu != null ? new PhysicalPure(modelObject.Mu.Value) : new PhysicalPure();
            slopeStabilityAnalysisPropertyTO.FsTolerance = modelObject.FsTolerance != null ? new PhysicalPure(modelObject.FsTolerance.Value) : new PhysicalPure();
            // Each point is rebuilt, or replaced by a point made from two default lengths when
            // missing, so the editor always receives four non-null points.
            slopeStabilityAnalysisPropertyTO.PointA = modelObject.PointA != null ? new PointXZ(modelObject.PointA) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            slopeStabilityAnalysisPropertyTO.PointB = modelObject.PointB != null ? new PointXZ(modelObject.PointB) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            slopeStabilityAnalysisPropertyTO.PointC = modelObject.PointC != null ? new PointXZ(modelObject.PointC) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            slopeStabilityAnalysisPropertyTO.PointD = modelObject.PointD != null ? new PointXZ(modelObject.PointD) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            slopeStabilityAnalysisPropertyTO.MaxRadiusGrid = modelObject.MaxRadiusGrid != null ? new PhysicalLength(modelObject.MaxRadiusGrid.Value) : new PhysicalLength();
            // An unset ZminForMaxRadiusGrid takes the ZMin of the current stage's parent, so this
            // default depends on which stage is selected when CreateTO runs. Example: if that ZMin
            // holds -20, the result is a PhysicalLength of -20.
            slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid = modelObject.ZminForMaxRadiusGrid != null ? new PhysicalLength(modelObject.ZminForMaxRadiusGrid.Value) : new PhysicalLength(selectedStage.Parent.ZMin.Value.Value);
            // An unset DminForMinRadiusGrid becomes a length of 1.
            slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid = modelObject.DminForMinRadiusGrid != null ? new PhysicalLength(modelObject.DminForMinRadiusGrid.Value) : new PhysicalLength(1);
            slopeStabilityAnalysisPropertyTO.GridDensity = modelObject.GridDensity != null ? new PhysicalPure(modelObject.GridDensity.Value) : new PhysicalPure(10);
            slopeStabilityAnalysisPropertyTO.RadiusNumberGrid = modelObject.RadiusNumberGrid != null ? new PhysicalPure(modelObject.RadiusNumberGrid.Value) : new PhysicalPure(10);
            slopeStabilityAnalysisPropertyTO.MaxNumberOfPolylineSurfaces = modelObject.MaxNumberOfPolylineSurfaces != null ? new PhysicalPure(modelObject.MaxNumberOfPolylineSurfaces.Value) : new PhysicalPure(100);

            // The list is created before the null check, so the transfer object always has a list
            // to edit, empty when the model has none.
            slopeStabilityAnalysisPropertyTO.PolylinePointGrids = new List<PointGrid>();

            if (modelObject.PolylinePointGrids != null)
                foreach (var item in modelObject.PolylinePointGrids)
                {
                    // Same per-grid rebuild as in Clone: Point, Width and Height are required on
                    // every model grid, and Density falls back to 2.
                    slopeStabilityAnalysisPropertyTO.PolylinePointGrids
                        .Add(new PointGrid()
                        {
                            Point = new PointXZ(item.Point),
                            Width = new PhysicalLength(item.Width.Value),
                            Height = new PhysicalLength(item.Height.Value),
                            Density = item.Density != null ? new PhysicalPure(item.Density.Value) : new PhysicalPure(2),
                        });
                }
            slopeStabilityAnalysisPropertyTO.BaseAccelerationCoefficient = modelObject.BaseAccelerationCoefficient != null ? new PhysicalPure(modelObject.BaseAccelerationCoefficient.Value) : new PhysicalPure();
            // Beta falls back to an explicit 0; BaseAccelerationCoefficient and Kv fall back to
            // the default-constructed PhysicalPure.
            slopeStabilityAnalysisPropertyTO.Beta = modelObject.Beta != null ? new PhysicalPure(modelObject.Beta.Value) : new PhysicalPure(0);
            slopeStabilityAnalysisPropertyTO.Kv = modelObject.Kv != null ? new PhysicalPure(modelObject.Kv.Value) : new PhysicalPure();

            slopeStabilityAnalysisPropertyTO.IsSeismic = modelObject.IsSeismic;
            slopeStabilityAnalysisPropertyTO.ExcessPorePressureParameter = modelObject.ExcessPorePressureParameter != null ? new PhysicalPure(modelObject.ExcessPorePressureParameter.Value) : new PhysicalPure();
            // WallContributions is assigned last, directly from the model object.
            slopeStabilityAnalysisPropertyTO.WallContributions = modelObject.WallContributions;
            return slopeStabilityAnalysisPropertyTO;
        }

        /// <summary>
        /// Builds a new model object from a transfer object, in the reverse direction to CreateTO.
        /// The result is a plain SlopeStabilityAnalysisProperty and VertexGridDensity is not
        /// assigned on it. to must not be null, because its Id is read first. The stage-dependent
        /// default and the numeric defaults used by CreateTO apply to unset values here as well.
        /// </summary>
        public static SlopeStabilityAnalysisProperty CreateMO(SlopeStabilityAnalysisPropertyTO to)
        {
            // As in CreateTO, the stage is needed only when ZminForMaxRadiusGrid is null, but it
            // is read on every call.
            Stage selectedStage = ServiceLocator.ApplicationService.CurrentStage;

            var selectedProjectProperties = ServiceLocator.MainModelService.GetProject();
            // The model object gets the transfer object's Id and the current project, so the pair
            // keeps the same identity across the round trip.
            SlopeStabilityAnalysisProperty SlopeStabilityAnalysisPropertyMO = new SlopeStabilityAnalysisProperty(to.Id, selectedProjectProperties);

            SlopeStabilityAnalysisPropertyMO.Active = to.Active;
            SlopeStabilityAnalysisPropertyMO.WallContributions = to.WallContributions;
            // A null segment list on the transfer object becomes an empty list on the model
            // object; a non-null list is copied through CloneService.
            SlopeStabilityAnalysisPropertyMO.BottomRegionCriticalSurfaceSegments = to.BottomRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(to.BottomRegionCriticalSurfaceSegments) : new List<PointXZ>();
            SlopeStabilityAnalysisPropertyMO.CriticalSurfaceMethod = to.CriticalSurfaceMethod;
            SlopeStabilityAnalysisPropertyMO.CriticalSurfaceSegments = to.CriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(to.CriticalSurfaceSegments) : new List<PointXZ>();
            SlopeStabilityAnalysisPropertyMO.RadiusNumber = to.RadiusNumber != null ? new PhysicalPure(to.RadiusNumber.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.DeltaSlice = to.DeltaSlice != null ? new PhysicalLength(to.DeltaSlice.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.CheckSliceBaseVSActivePassiveWedge = to.CheckSliceBaseVSActivePassiveWedge;
            SlopeStabilityAnalysisPropertyMO.GoldenSearch = to.GoldenSearch;
            SlopeStabilityAnalysisPropertyMO.NoReflexAngle = to.NoReflexAngle;

            SlopeStabilityAnalysisPropertyMO.NoInterSliceTraction = to.NoInterSliceTraction;
            SlopeStabilityAnalysisPropertyMO.AdjustInterSliceForces = to.AdjustInterSliceForces;
            SlopeStabilityAnalysisPropertyMO.ContinueUponGeopileIssues = to.ContinueUponGeopileIssues;
            SlopeStabilityAnalysisPropertyMO.AddWaterPressuresToGeopiles = to.AddWaterPressuresToGeopiles;
            SlopeStabilityAnalysisPropertyMO.WriteGeopileInfo = to.WriteGeopileInfo;
            SlopeStabilityAnalysisPropertyMO.UseGeneralDralelixPilesAlgorithm = to.UseGeneralDralelixPilesAlgorithm;
            SlopeStabilityAnalysisPropertyMO.Apply_FS_to_GeoElements = to.Apply_FS_to_GeoElements;

            // A missing iteration limit becomes 40, the same default CreateTO applies.
            SlopeStabilityAnalysisPropertyMO.MaxIterationsNumber = to.MaxIterationsNumber != null ? new PhysicalPure(to.MaxIterationsNumber.Value) : new PhysicalPure(40);
            SlopeStabilityAnalysisPropertyMO.MaxRadius = to.MaxRadius != null ? new PhysicalLength(to.MaxRadius.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.MaxR = to.MaxR != null ? new PhysicalLength(to.MaxR.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.MinR = to.MinR != null ? new PhysicalLength(to.MinR.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.ShapeFunctionType = to.ShapeFunctionType;
            SlopeStabilityAnalysisPropertyMO.SlopeStabilityMethod = to.SlopeStabilityMethod;
            SlopeStabilityAnalysisPropertyMO.TopRegionCriticalSurfaceSegments = to.TopRegionCriticalSurfaceSegments != null ? ServiceLocator.CloneService.ClonePointXZList(to.TopRegionCriticalSurfaceSegments) : new List<PointXZ>();
            SlopeStabilityAnalysisPropertyMO.X = to.X != null ? new PhysicalLength(to.X.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.XEndIntervalLeft = to.XEndIntervalLeft != null ? new PhysicalLength(to.XEndIntervalLeft.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.XEndIntervalRight = to.XEndIntervalRight != null ? new PhysicalLength(to.XEndIntervalRight.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.XStartIntervalLeft = to.XStartIntervalLeft != null ? new PhysicalLength(to.XStartIntervalLeft.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.XStartIntervalRight = to.XStartIntervalRight != null ? new PhysicalLength(to.XStartIntervalRight.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.IntervalRadiusNumber = to.IntervalRadiusNumber != null ? new PhysicalPure(to.IntervalRadiusNumber.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.StartIntervalNumber = to.StartIntervalNumber != null ? new PhysicalPure(to.StartIntervalNumber.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.EndIntervalNumber = to.EndIntervalNumber != null ? new PhysicalPure(to.EndIntervalNumber.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.Z = to.Z != null ? new PhysicalLength(to.Z.Value) : new PhysicalLength();
            SlopeStabilityAnalysisPropertyMO.Constant = to.Constant != null ? new PhysicalPure(to.Constant.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.Nu = to.Nu != null ? new PhysicalPure(to.Nu.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.Mu = to.Mu != null ? new PhysicalPure(to.Mu.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.FsTolerance = to.FsTolerance != null ? new PhysicalPure(to.FsTolerance.Value) : new PhysicalPure();
            // Points are rebuilt through the copy constructor, so the model object does not hold
            // the transfer object's point instances.
            SlopeStabilityAnalysisPropertyMO.PointA = to.PointA != null ? new PointXZ(to.PointA) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            SlopeStabilityAnalysisPropertyMO.PointB = to.PointB != null ? new PointXZ(to.PointB) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            SlopeStabilityAnalysisPropertyMO.PointC = to.PointC != null ? new PointXZ(to.PointC) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            SlopeStabilityAnalysisPropertyMO.PointD = to.PointD != null ? new PointXZ(to.PointD) : new PointXZ(new PhysicalLength(), new PhysicalLength());
            SlopeStabilityAnalysisPropertyMO.MaxRadiusGrid = to.MaxRadiusGrid != null ? new PhysicalLength(to.MaxRadiusGrid.Value) : new PhysicalLength();
            // Falls back to the ZMin of the current stage's parent, dereferencing the same chain
            // as CreateTO, so the stage, its parent and that value must all be present when this
            // field is null.
            SlopeStabilityAnalysisPropertyMO.ZminForMaxRadiusGrid = to.ZminForMaxRadiusGrid != null ? new PhysicalLength(to.ZminForMaxRadiusGrid.Value) : new PhysicalLength(selectedStage.Parent.ZMin.Value.Value);
            // An unset DminForMinRadiusGrid again becomes a length of 1, and the three grid fields
            // below default to 10, 10 and 100.
            SlopeStabilityAnalysisPropertyMO.DminForMinRadiusGrid = to.DminForMinRadiusGrid != null ? new PhysicalLength(to.DminForMinRadiusGrid.Value) : new PhysicalLength(1);
            SlopeStabilityAnalysisPropertyMO.GridDensity = to.GridDensity != null ? new PhysicalPure(to.GridDensity.Value) : new PhysicalPure(10);
            SlopeStabilityAnalysisPropertyMO.RadiusNumberGrid = to.RadiusNumberGrid != null ? new PhysicalPure(to.RadiusNumberGrid.Value) : new PhysicalPure(10);
            SlopeStabilityAnalysisPropertyMO.MaxNumberOfPolylineSurfaces = to.MaxNumberOfPolylineSurfaces != null ? new PhysicalPure(to.MaxNumberOfPolylineSurfaces.Value) : new PhysicalPure(100);

            // A new list is always assigned, so the model object never receives the transfer
            // object's list instance, and it gets an empty list when the transfer object has none.
            SlopeStabilityAnalysisPropertyMO.PolylinePointGrids = new List<PointGrid>();

            if (to.PolylinePointGrids != null)
                foreach (var item in to.PolylinePointGrids)
                {
                    // Each grid is copied into a new PointGrid. Point, Width and Height must be
                    // set on every grid, and a missing Density becomes 2.
                    SlopeStabilityAnalysisPropertyMO.PolylinePointGrids
                        .Add(new PointGrid()
                        {
                            Point = new PointXZ(item.Point),
                            Width = new PhysicalLength(item.Width.Value),
                            Height = new PhysicalLength(item.Height.Value),
                            Density = item.Density != null ? new PhysicalPure(item.Density.Value) : new PhysicalPure(2),
                        });
                }
            SlopeStabilityAnalysisPropertyMO.BaseAccelerationCoefficient = to.BaseAccelerationCoefficient != null ? new PhysicalPure(to.BaseAccelerationCoefficient.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.Beta = to.Beta != null ? new PhysicalPure(to.Beta.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.Kv = to.Kv != null ? new PhysicalPure(to.Kv.Value) : new PhysicalPure();

            SlopeStabilityAnalysisPropertyMO.IsSeismic = to.IsSeismic;
            SlopeStabilityAnalysisPropertyMO.ExcessPorePressureParameter = to.ExcessPorePressureParameter != null ? new PhysicalPure(to.ExcessPorePressureParameter.Value) : new PhysicalPure();
            SlopeStabilityAnalysisPropertyMO.WallContributions = to.WallContributions;
            return SlopeStabilityAnalysisPropertyMO;
        }

        /// <summary>
        /// Compares this transfer object's settings with a model object, returning true only when
        /// every checked setting matches; the first mismatch returns false at once. Flags and
        /// selections use !=, quantities use their EqualsByContent, points use Equals and point
        /// lists use ContentListComparer.
        /// </summary>
        public bool EqualsByContent(SlopeStabilityAnalysisProperty otherObject)
        {
            // A null argument is never equal, and returning here also keeps the property reads on
            // otherObject below from throwing.
            if (otherObject == null)
                return false;

            // Plain flag comparisons come first, so any difference in them ends the check before
            // any list or quantity is examined.
            if (otherObject.Active != this.Active)
                return false;

            if (otherObject.CheckSliceBaseVSActivePassiveWedge != this.CheckSliceBaseVSActivePassiveWedge)
                return false;

            if (otherObject.GoldenSearch != this.GoldenSearch)
                return false;

            if (otherObject.NoReflexAngle != this.NoReflexAngle)
                return false;

            if (otherObject.NoInterSliceTraction != this.NoInterSliceTraction)
                return false;

            if (otherObject.AdjustInterSliceForces != this.AdjustInterSliceForces)
                return false;

            if (otherObject.ContinueUponGeopileIssues != this.ContinueUponGeopileIssues)
                return false;

            if (otherObject.AddWaterPressuresToGeopiles != this.AddWaterPressuresToGeopiles)
                return false;

            if (otherObject.WriteGeopileInfo != this.WriteGeopileInfo)
                return false;

            if (otherObject.UseGeneralDralelixPilesAlgorithm != this.UseGeneralDralelixPilesAlgorithm)
                return false;

            if (otherObject.Apply_FS_to_GeoElements != this.Apply_FS_to_GeoElements)
                return false;

            // WallContributions is compared with !=, so the equality rules of its type decide the
            // result.
            if (otherObject.WallContributions != this.WallContributions)
                return false;

            // CriticalSurfaceMethod is a direct value comparison, done before the segment list it
            // governs is compared.
            if (otherObject.CriticalSurfaceMethod != this.CriticalSurfaceMethod)
                return false;

            // Each nullable member is checked in three steps: two null checks return false when
            // exactly one side is null, and only then are the contents compared. Example: a null
            // list on otherObject against two points on this object returns false here.
            if (otherObject.CriticalSurfaceSegments == null && this.CriticalSurfaceSegments != null)
                return false;

            if (otherObject.CriticalSurfaceSegments != null && this.CriticalSurfaceSegments == null)
                return false;

            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(otherObject.CriticalSurfaceSegments, this.CriticalSurfaceSegments))
                return false;

            if (otherObject.RadiusNumber == null && this.RadiusNumber != null)
                return false;

            if (otherObject.RadiusNumber != null && this.RadiusNumber == null)
                return false;

            // Quantities are compared with their own EqualsByContent, not by reference. This
            // matters because Clone, CreateTO and CreateMO always build new wrappers, so reference
            // equality would never match them.
            if (!otherObject.RadiusNumber.EqualsByContent(this.RadiusNumber))
                return false;

            if (otherObject.DeltaSlice == null && this.DeltaSlice != null)
                return false;

            if (otherObject.DeltaSlice != null && this.DeltaSlice == null)
                return false;

            if (!otherObject.DeltaSlice.EqualsByContent(this.DeltaSlice))
                return false;

            if (otherObject.MaxIterationsNumber == null && this.MaxIterationsNumber != null)
                return false;

            if (otherObject.MaxIterationsNumber != null && this.MaxIterationsNumber == null)
                return false;

            if (!otherObject.MaxIterationsNumber.EqualsByContent(this.MaxIterationsNumber))
                return false;

            if (otherObject.MaxRadius == null && this.MaxRadius != null)
                return false;

            if (otherObject.MaxRadius != null && this.MaxRadius == null)
                return false;

            if (!otherObject.MaxRadius.EqualsByContent(this.MaxRadius))
                return false;

            if (otherObject.MaxR == null && this.MaxR != null)
                return false;

            if (otherObject.MaxR != null && this.MaxR == null)
                return false;

            if (!otherObject.MaxR.EqualsByContent(this.MaxR))
                return false;

            if (otherObject.MinR == null && this.MinR != null)
                return false;

            if (otherObject.MinR != null && this.MinR == null)
                return false;

            if (!otherObject.MinR.EqualsByContent(this.MinR))
                return false;

            // ShapeFunctionType and SlopeStabilityMethod are direct value comparisons placed
            // between the quantity checks.
            if (otherObject.ShapeFunctionType != this.ShapeFunctionType)
                return false;

            if (otherObject.SlopeStabilityMethod != this.SlopeStabilityMethod)
                return false;

            // The top- and bottom-region segments are compared by content here.
            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(otherObject.TopRegionCriticalSurfaceSegments, this.TopRegionCriticalSurfaceSegments))
                return false;

            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(otherObject.BottomRegionCriticalSurfaceSegments, this.BottomRegionCriticalSurfaceSegments))
                return false;

            // The coordinate and interval quantities X through EndIntervalNumber each follow the
            // same pattern of two null checks and then a content comparison.
            if (otherObject.X == null && this.X != null)
                return false;

            if (otherObject.X != null && this.X == null)
                return false;

            if (!otherObject.X.EqualsByContent(this.X))
                return false;

            if (otherObject.XEndIntervalLeft == null && this.XEndIntervalLeft != null)
                return false;

            if (otherObject.XEndIntervalLeft != null && this.XEndIntervalLeft == null)
                return false;

            if (!otherObject.XEndIntervalLeft.EqualsByContent(this.XEndIntervalLeft))
                return false;

            if (otherObject.XEndIntervalRight == null && this.XEndIntervalRight != null)
                return false;

            if (otherObject.XEndIntervalRight != null && this.XEndIntervalRight == null)
                return false;

            if (!otherObject.XEndIntervalRight.EqualsByContent(this.XEndIntervalRight))
                return false;

            if (otherObject.XStartIntervalLeft == null && this.XStartIntervalLeft != null)
                return false;

            if (otherObject.XStartIntervalLeft != null && this.XStartIntervalLeft == null)
                return false;

            if (!otherObject.XStartIntervalLeft.EqualsByContent(this.XStartIntervalLeft))
                return false;

            if (otherObject.XStartIntervalRight == null && this.XStartIntervalRight != null)
                return false;

            if (otherObject.XStartIntervalRight != null && this.XStartIntervalRight == null)
                return false;

            if (!otherObject.XStartIntervalRight.EqualsByContent(this.XStartIntervalRight))
                return false;

            if (otherObject.IntervalRadiusNumber == null && this.IntervalRadiusNumber != null)
                return false;

            if (otherObject.IntervalRadiusNumber != null && this.IntervalRadiusNumber == null)
                return false;

            if (!otherObject.IntervalRadiusNumber.EqualsByContent(this.IntervalRadiusNumber))
                return false;

            if (otherObject.StartIntervalNumber == null && this.StartIntervalNumber != null)
                return false;

            if (otherObject.StartIntervalNumber != null && this.StartIntervalNumber == null)
                return false;

            if (!otherObject.StartIntervalNumber.EqualsByContent(this.StartIntervalNumber))
                return false;

            if (otherObject.EndIntervalNumber == null && this.EndIntervalNumber != null)
                return false;

            if (otherObject.EndIntervalNumber != null && this.EndIntervalNumber == null)
                return false;

            if (!otherObject.EndIntervalNumber.EqualsByContent(this.EndIntervalNumber))
                return false;

            if (otherObject.Z == null && this.Z != null)
                return false;

            if (otherObject.Z != null && this.Z == null)
                return false;

            if (!otherObject.Z.EqualsByContent(this.Z))
                return false;

            // Constant, Nu, Mu and FsTolerance follow the same pattern: two null checks, then
            // EqualsByContent.
            if (otherObject.Constant == null && this.Constant != null)
                return false;

            if (otherObject.Constant != null && this.Constant == null)
                return false;

            if (!otherObject.Constant.EqualsByContent(this.Constant))
                return false;

            if (otherObject.Nu == null && this.Nu != null)
                return false;

            if (otherObject.Nu != null && this.Nu == null)
                return false;

            if (!otherObject.Nu.EqualsByContent(this.Nu))
                return false;

            if (otherObject.Mu == null && this.Mu != null)
                return false;

            if (otherObject.Mu != null && this.Mu == null)
                return false;

            if (!otherObject.Mu.EqualsByContent(this.Mu))
                return false;

            if (otherObject.FsTolerance == null && this.FsTolerance != null)
                return false;

            if (otherObject.FsTolerance != null && this.FsTolerance == null)
                return false;

            if (!otherObject.FsTolerance.EqualsByContent(this.FsTolerance))
                return false;

            if (otherObject.PointA == null && this.PointA != null)
                return false;

            if (otherObject.PointA != null && this.PointA == null)
                return false;

            // Points use Equals rather than EqualsByContent. Whether two separately built PointXZ
            // instances match therefore depends on how PointXZ defines Equals, and the factories
            // and Clone always build new points.
            if (!otherObject.PointA.Equals(this.PointA))
                return false;

            if (otherObject.PointB == null && this.PointB != null)
                return false;

            if (otherObject.PointB != null && this.PointB == null)
                return false;

            if (!otherObject.PointB.Equals(this.PointB))
                return false;

            if (otherObject.PointC == null && this.PointC != null)
                return false;

            if (otherObject.PointC != null && this.PointC == null)
                return false;

            if (!otherObject.PointC.Equals(this.PointC))
                return false;

            if (otherObject.PointD == null && this.PointD != null)
                return false;

            if (otherObject.PointD != null && this.PointD == null)
                return false;

            if (!otherObject.PointD.Equals(this.PointD))
                return false;

            // The grid settings from RadiusNumberGrid to MaxNumberOfPolylineSurfaces follow, each
            // checked with the same null-then-content pattern.
            if (otherObject.RadiusNumberGrid == null && this.RadiusNumberGrid != null)
                return false;

            if (otherObject.RadiusNumberGrid != null && this.RadiusNumberGrid == null)
                return false;

            if (!otherObject.RadiusNumberGrid.EqualsByContent(this.RadiusNumberGrid))
                return false;

            if (otherObject.MaxRadiusGrid == null && this.MaxRadiusGrid != null)
                return false;

            if (otherObject.MaxRadiusGrid != null && this.MaxRadiusGrid == null)
                return false;

            if (!otherObject.MaxRadiusGrid.EqualsByContent(this.MaxRadiusGrid))
                return false;

            if (otherObject.ZminForMaxRadiusGrid == null && this.ZminForMaxRadiusGrid != null)
                return false;

            if (otherObject.ZminForMaxRadiusGrid != null && this.ZminForMaxRadiusGrid == null)
                return false;

            if (!otherObject.ZminForMaxRadiusGrid.EqualsByContent(this.ZminForMaxRadiusGrid))
                return false;

            if (otherObject.DminForMinRadiusGrid == null && this.DminForMinRadiusGrid != null)
                return false;

            if (otherObject.DminForMinRadiusGrid != null && this.DminForMinRadiusGrid == null)
                return false;

            if (!otherObject.DminForMinRadiusGrid.EqualsByContent(this.DminForMinRadiusGrid))
                return false;

            if (otherObject.GridDensity == null && this.GridDensity != null)
                return false;

            if (otherObject.GridDensity != null && this.GridDensity == null)
                return false;

            if (!otherObject.GridDensity.EqualsByContent(this.GridDensity))
                return false;

            if (otherObject.MaxNumberOfPolylineSurfaces == null && this.MaxNumberOfPolylineSurfaces != null)
                return false;

            if (otherObject.MaxNumberOfPolylineSurfaces != null && this.MaxNumberOfPolylineSurfaces == null)
                return false;

            if (!otherObject.MaxNumberOfPolylineSurfaces.EqualsByContent(this.MaxNumberOfPolylineSurfaces))
                return false;

            // The grid list must be null on both sides or non-null on both sides before its
            // elements are examined.
            if (otherObject.PolylinePointGrids == null && this.PolylinePointGrids != null)
                return false;

            if (otherObject.PolylinePointGrids != null && this.PolylinePointGrids == null)
                return false;

            foreach (var item in otherObject.PolylinePointGrids)
            {
                if (item.Density == null && this.VertexGridDensity != null)
                    return false;

                if (item.Density != null && this.VertexGridDensity == null)
                    return false;

                if (!item.Density.EqualsByContent(this.VertexGridDensity))
                    return false;
            }

            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(this.PolylinePointGrids, otherObject.PolylinePointGrids))
                return false;

            // The seismic group comes last: first the flag, then BaseAccelerationCoefficient, Beta
            // and Kv, then ExcessPorePressureParameter.
            if (otherObject.IsSeismic != this.IsSeismic)
                return false;

            if (otherObject.BaseAccelerationCoefficient == null && this.BaseAccelerationCoefficient != null)
                return false;

            if (otherObject.BaseAccelerationCoefficient != null && this.BaseAccelerationCoefficient == null)
                return false;

            if (!otherObject.BaseAccelerationCoefficient.EqualsByContent(this.BaseAccelerationCoefficient))
                return false;

            if (otherObject.Beta == null && this.Beta != null)
                return false;

            if (otherObject.Beta != null && this.Beta == null)
                return false;

            if (!otherObject.Beta.EqualsByContent(this.Beta))
                return false;

            if (otherObject.Kv == null && this.Kv != null)
                return false;

            if (otherObject.Kv != null && this.Kv == null)
                return false;

            if (!otherObject.Kv.EqualsByContent(this.Kv))
                return false;

            if (otherObject.ExcessPorePressureParameter == null && this.ExcessPorePressureParameter != null)
                return false;

            if (otherObject.ExcessPorePressureParameter != null && this.ExcessPorePressureParameter == null)
                return false;

            if (!otherObject.ExcessPorePressureParameter.EqualsByContent(this.ExcessPorePressureParameter))
                return false;

            // Reaching here means no check found a difference.
            return true;
        }
    }
}
