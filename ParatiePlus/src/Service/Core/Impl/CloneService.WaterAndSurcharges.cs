/*
 * Makes deep copies of a groundwater setup, its well points and filtration settings, and of a
 * surcharge set. Each copy gets a newly generated Guid instead of the source's identity.
 * CloneWater copies flags by plain assignment and rebuilds each physical quantity from its numeric
 * value. It passes well points to CloneWellpoint and the filtration settings to
 * CloneFiltrationProperty. CloneSurcharges is not called from CloneWater. CloneWater and
 * CloneSurcharges return null for a null source, while the well point, filtration and surcharge
 * copies replace null quantities with fresh default or zero-valued instances.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl {
    public partial class CloneService : ICloneService {
        /// <summary>
        /// Returns null for a null input. Otherwise it returns a new Water whose Guid differs from
        /// the source's, so the copy is a separate object in the model.
        /// </summary>
        public Water CloneWater(Water water) {
            Water result = null;
            if (water != null) {
                result = new Water(GuidGenerator.GenerateNewGuid());
                result.WaterType = water.WaterType;
                // The list is replaced with a new one before it is filled, so adding clones never
                // touches the source's list. Each well point goes through CloneWellpoint and so
                // also gets its own Guid.
                result.WellPointList = new List<WellPoint>();
                foreach (var wellpoint in water.WellPointList) {
                    result.WellPointList.Add(CloneWellpoint(wellpoint));
                }
                // Unlike WellPointList, these parts are added to the collection the new Water
                // already exposes, not to a newly assigned list.
                foreach (var waterLinePart in water.WaterLineParts) {
                    result.WaterLineParts.Add(CloneWaterLinePart(waterLinePart));
                }
                result.SameMiddleWaterLineElevation = water.SameMiddleWaterLineElevation;
                result.UseFiltrationAnalysis = water.UseFiltrationAnalysis;
                result.FiltrationProperty = CloneFiltrationProperty(water.FiltrationProperty);
                result.LiningLeftWall = water.LiningLeftWall;
                result.LiningRightWall = water.LiningRightWall;
                result.WaterSurchargeLeftWall = water.WaterSurchargeLeftWall;
                result.WaterSurchargeRightWall = water.WaterSurchargeRightWall;
                // These quantities are rebuilt from their Value. The copy therefore holds new
                // PhysicalLoad and PhysicalLength instances rather than the source's objects.
                result.WaterSurchargeLeftWallValue = new PhysicalLoad(water.WaterSurchargeLeftWallValue.Value);
                result.WaterSurchargeRightWallValue = new PhysicalLoad(water.WaterSurchargeRightWallValue.Value);
                result.ZBalanceRight = new PhysicalLength(water.ZBalanceRight.Value);
                result.ZBalanceRightBottomFlag = water.ZBalanceRightBottomFlag;
                result.ZBalanceLeft = new PhysicalLength(water.ZBalanceLeft.Value);
                result.ZBalanceLeftBottomFlag = water.ZBalanceLeftBottomFlag;
                result.UpdateLeftPressureFlag = water.UpdateLeftPressureFlag;
                result.UpdateRightPressureFlag = water.UpdateRightPressureFlag;
                // Each pressure profile is rebuilt only when the source has one. For a null source
                // list, the result keeps whatever the new Water already holds for that property.
                // Points are copied one by one through the PointZP constructor that takes an
                // existing point.
                if (water.WaterTablePressureWallLeft_SideLeft != null) { result.WaterTablePressureWallLeft_SideLeft = new List<PointZP>(); foreach (var item in water.WaterTablePressureWallLeft_SideLeft) { result.WaterTablePressureWallLeft_SideLeft.Add(new PointZP(item)); } }
                if (water.WaterTablePressureWallLeft_SideRight != null) { result.WaterTablePressureWallLeft_SideRight = new List<PointZP>(); foreach (var item in water.WaterTablePressureWallLeft_SideRight) { result.WaterTablePressureWallLeft_SideRight.Add(new PointZP(item)); } }
                if (water.WaterTablePressureWallRight_SideLeft != null) { result.WaterTablePressureWallRight_SideLeft = new List<PointZP>(); foreach (var item in water.WaterTablePressureWallRight_SideLeft) { result.WaterTablePressureWallRight_SideLeft.Add(new PointZP(item)); } }
                if (water.WaterTablePressureWallRight_SideRight != null) { result.WaterTablePressureWallRight_SideRight = new List<PointZP>(); foreach (var item in water.WaterTablePressureWallRight_SideRight) { result.WaterTablePressureWallRight_SideRight.Add(new PointZP(item)); } }
                // The water line follows the same rule as the pressure profiles, copying each
                // point through the PointXZ constructor.
                if (water.WaterLinePoints != null) { result.WaterLinePoints = new List<PointXZ>(); foreach (var item in water.WaterLinePoints) { result.WaterLinePoints.Add(new PointXZ(item)); } }
                // The viewport lists behave the other way around. A null source list gives the
                // result a new empty list, while a present one is appended into the result's
                // existing list. Each new ViewPort keeps the source Id rather than a new Guid, and
                // its MaxPoint and MinPoint are assigned from the source.
                if (water.FluxViewPorts == null) result.FluxViewPorts = new List<ViewPort>(); else foreach (var vp in water.FluxViewPorts) { result.FluxViewPorts.Add(new ViewPort(vp.Id) { MaxPoint = vp.MaxPoint, MinPoint = vp.MinPoint }); }
                if (water.PressureInspectors == null) result.PressureInspectors = new List<ViewPort>(); else foreach (var vp in water.PressureInspectors) { result.PressureInspectors.Add(new ViewPort(vp.Id) { MaxPoint = vp.MaxPoint, MinPoint = vp.MinPoint }); }
                if (water.PipingInspectors == null) result.PipingInspectors = new List<ViewPort>(); else foreach (var vp in water.PipingInspectors) { result.PipingInspectors.Add(new ViewPort(vp.Id) { MaxPoint = vp.MaxPoint, MinPoint = vp.MinPoint }); }
                result.WaterLoweringFlag = water.WaterLoweringFlag;
                // The lowering depth is copied only when the flag is set and both the source value
                // and its inner number are present. For example, a false flag with a source value
                // of 2.5 leaves the copy's WaterLoweringValue at whatever the new Water starts
                // with.
                if (result.WaterLoweringFlag && water.WaterLoweringValue != null) { if(water.WaterLoweringValue.Value.HasValue) result.WaterLoweringValue = new PhysicalLength((double?)water.WaterLoweringValue); }
                // These Flac_ settings are copied by plain assignment, separately from the
                // similarly named fields inside the filtration property.
                result.Flac_LeftBoundaryCondition = water.Flac_LeftBoundaryCondition;
                result.Flac_RightBoundaryCondition = water.Flac_RightBoundaryCondition;
                result.Flac_UseLeftHorizontalCondition = water.Flac_UseLeftHorizontalCondition;
                result.Flac_UseMiddleHorizontalCondition = water.Flac_UseMiddleHorizontalCondition;
                result.Flac_UseRightHorizontalCondition = water.Flac_UseRightHorizontalCondition;
                result.Flac_ZeroPressureOnTopLeft = water.Flac_ZeroPressureOnTopLeft;
                result.Flac_ZeroPressureOnTopMiddle = water.Flac_ZeroPressureOnTopMiddle;
                result.Flac_ZeroPressureOnTopRight = water.Flac_ZeroPressureOnTopRight;
            }
            return result;
        }

        /// <summary>
        /// Builds a well point with a new Guid. Any quantity that is null on the source becomes a
        /// default-constructed instance. For example, a source whose Outflow is null yields a clone
        /// whose Outflow is new PhysicalFlowPerUnit() rather than null. Name and the two flags are
        /// assigned directly.
        /// </summary>
        public WellPoint CloneWellpoint(WellPoint wellpoint)
        {
            return new WellPoint(GuidGenerator.GenerateNewGuid())
            {
                BottomElevation = wellpoint.BottomElevation != null ? new PhysicalLength(wellpoint.BottomElevation.Value) : new PhysicalLength(),
                IsEnabled = wellpoint.IsEnabled,
                IsWellPoint = wellpoint.IsWellPoint,
                Name = wellpoint.Name,
                Outflow = wellpoint.Outflow != null ? new PhysicalFlowPerUnit(wellpoint.Outflow.Value) : new PhysicalFlowPerUnit(),
                TopElevation = wellpoint.TopElevation != null ? new PhysicalLength(wellpoint.TopElevation.Value) : new PhysicalLength(),
                WaterElevation = wellpoint.WaterElevation != null ? new PhysicalLength(wellpoint.WaterElevation.Value) : new PhysicalLength(),
                Width = wellpoint.Width != null ? new PhysicalLength(wellpoint.Width.Value) : new PhysicalLength(),
                X = wellpoint.X != null ? new PhysicalLength(wellpoint.X.Value) : new PhysicalLength(), 
                Z = wellpoint.Z != null ? new PhysicalLength(wellpoint.Z.Value) : new PhysicalLength()
            };
        }

        /// <summary>
        /// Copies the filtration solver and mesh settings into a new FiltrationProperty with its
        /// own Guid. LineMeshSize and MaximumElementArea follow the same null-to-default rule as
        /// the well point quantities, and every other setting is assigned directly.
        /// </summary>
        public FiltrationProperty CloneFiltrationProperty(FiltrationProperty filtrationProperty) {
            FiltrationProperty result = new FiltrationProperty(GuidGenerator.GenerateNewGuid());
            result.ArrowAtGP = filtrationProperty.ArrowAtGP;
            result.DispTolerance = filtrationProperty.DispTolerance;
            result.ExtendedOutput = filtrationProperty.ExtendedOutput;
            result.LeftBoundaryCondition = filtrationProperty.LeftBoundaryCondition;
            result.LineMeshSize = filtrationProperty.LineMeshSize != null ? new PhysicalLength(filtrationProperty.LineMeshSize.Value) : new PhysicalLength();
            result.LineSearch = filtrationProperty.LineSearch;
            result.MaximumElementArea = filtrationProperty.MaximumElementArea != null ? new PhysicalArea(filtrationProperty.MaximumElementArea.Value) : new PhysicalArea();
            result.MaxIteration = filtrationProperty.MaxIteration;
            result.RightBoundaryCondition = filtrationProperty.RightBoundaryCondition;
            result.UseLeftHorizontalCondition= filtrationProperty.UseLeftHorizontalCondition;
            result.UseMiddleHorizontalCondition= filtrationProperty.UseMiddleHorizontalCondition;
            result.UseOnlyTriangles = filtrationProperty.UseOnlyTriangles;
            result.UseParabolicElements = filtrationProperty.UseParabolicElements;
            result.UseRightHorizontalCondition = filtrationProperty.UseRightHorizontalCondition;
            result.ZeroPressureOnTopLeft= filtrationProperty.ZeroPressureOnTopLeft;
            result.ZeroPressureOnTopMiddle= filtrationProperty.ZeroPressureOnTopMiddle;
            result.ZeroPressureOnTopRight= filtrationProperty.ZeroPressureOnTopRight;
            return result;
        }

        /// <summary>
        /// Returns null for a null input. Each of the eight elevation and surcharge quantities is
        /// rebuilt from its value. A null source quantity becomes one built from 0 rather than a
        /// parameterless instance; for instance, a missing UphillSurchargeRight becomes new
        /// PhysicalPressure(0).
        /// </summary>
        public Surcharges CloneSurcharges(Surcharges surcharges)
        {
            Surcharges result = null;
            if(surcharges != null)
            {
                result = new Surcharges(GuidGenerator.GenerateNewGuid());
                result.IncludeSurcharges = surcharges.IncludeSurcharges;
                result.DownhillElevationLeft = new PhysicalLength(surcharges.DownhillElevationLeft != null?surcharges.DownhillElevationLeft.Value : 0);
                result.DownhillElevationRight = new PhysicalLength(surcharges.DownhillElevationRight != null?surcharges.DownhillElevationRight.Value : 0);
                result.DownhillSurchargeLeft = new PhysicalPressure(surcharges.DownhillSurchargeLeft != null?surcharges.DownhillSurchargeLeft.Value : 0);
                result.DownhillSurchargeRight = new PhysicalPressure(surcharges.DownhillSurchargeRight != null?surcharges.DownhillSurchargeRight.Value : 0);
                result.UphillElevationLeft = new PhysicalLength(surcharges.UphillElevationLeft != null?surcharges.UphillElevationLeft.Value : 0);
                result.UphillElevationRight = new PhysicalLength(surcharges.UphillElevationRight != null?surcharges.UphillElevationRight.Value : 0);
                result.UphillSurchargeLeft = new PhysicalPressure(surcharges.UphillSurchargeLeft != null?surcharges.UphillSurchargeLeft.Value : 0);
                result.UphillSurchargeRight = new PhysicalPressure(surcharges.UphillSurchargeRight != null?surcharges.UphillSurchargeRight.Value : 0);
            }
            return result;
        }
    }
}
