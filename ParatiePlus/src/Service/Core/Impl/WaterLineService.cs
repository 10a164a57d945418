/*
 * Reads and edits the water data attached to stages of the model: water line part elevations,
 * three lists of viewports (flux, pressure inspectors, piping inspectors), lining status and the
 * water line polyline. Lookups by id scan every design section and stage that
 * ServiceLocator.MainModelService returns, in order, and the first match wins. Edits change the
 * model objects in place and then broadcast an Event<T> on WeakReferenceMessenger.Default, so that
 * listeners see the state after the change. RecalculateAfterDesignSectionModify is the one editing
 * method that sends no message.
 */
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Class that defines all the services that can be used by the application in order to manage the WaterLine of a stage
    /// </summary>
    public class WaterLineService : IWaterLineService
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WaterLineService));

        /// <summary>
        /// Scans the design sections, then each section's stages, then each stage's water line
        /// parts, and returns the Water that owns the first part whose Id equals id. If the same id
        /// appears more than once, the earliest stage in that order wins. Returns null when no part
        /// matches.
        /// </summary>
        public Water GetWaterByWaterLinePartId(int id)
        {
            // The service is fetched on every call, so the scan always runs over the design
            // sections as they are at that moment.
            var mainModelService = ServiceLocator.MainModelService;
            var designSections = mainModelService.GetDesignSections();
            foreach (var designSection in designSections)
            {
                foreach (var stage in designSection.StageList)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.Id == id)
                        {
                            return stage.Water;
                        }
                    }
                }
            }
            return null;


        }

        /// <summary>
        /// Returns the Elevation of the first LEFT part in the stage's water. Returns null when
        /// there is none. The three methods that follow repeat this pattern for MIDDLE_LEFT,
        /// MIDDLE_RIGHT and RIGHT.
        /// </summary>
        public PhysicalLength GetElevationLeft(Stage stage)
        {
            foreach (var waterLinePart in stage.Water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    return waterLinePart.Elevation;
                }
            }
            return null;
        }

        public PhysicalLength GetElevationMiddleLeft(Stage stage)
        {
            foreach (var waterLinePart in stage.Water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                {
                    return waterLinePart.Elevation;
                }
            }
            return null;
        }

        public PhysicalLength GetElevationMiddleRight(Stage stage)
        {
            foreach (var waterLinePart in stage.Water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                {
                    return waterLinePart.Elevation;
                }
            }
            return null;
        }

        public PhysicalLength GetElevationRight(Stage stage)
        {
            foreach (var waterLinePart in stage.Water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    return waterLinePart.Elevation;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives Item1 of the tuple that GetWallExtension returns for the left wall of the stage's
        /// design section. Returns null when the section has no left wall. Unlike
        /// IsWaterLinePartLining, this does not check IsEnabled, so a disabled wall still yields a
        /// value.
        /// </summary>
        public PhysicalLength GetZBalanceLeftBottom(Stage stage)
        {
            if (stage.Parent.WallLeft != null)
            {
                return ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft).Item1;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This is the right-wall counterpart of GetZBalanceLeftBottom: Item1 of the right wall's
        /// extension, or null when there is no right wall.
        /// </summary>
        public PhysicalLength GetZBalanceRightBottom(Stage stage)
        {
            if (stage.Parent.WallRight != null)
            {
                return ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight).Item1;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when newElevation is null or carries no value. Otherwise it writes the
        /// number into the first LEFT part, sends one MODIFY event for that part and stops. If the
        /// stage's water has no LEFT part, nothing changes and no event is sent.
        /// </summary>
        public void SetElevationLeft(Stage stage, PhysicalLength newElevation)
        {
            if (newElevation != null)
            {
                if (newElevation.Value.HasValue)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                        {
                            // Only the Value is copied into the part's existing Elevation object,
                            // so the caller's PhysicalLength instance is never stored in the
                            // model.
                            waterLinePart.Elevation.Value = newElevation.Value;
                            logger.Debug("EVENT SND - WaterLinePart Event - MODIFY");
                            // The message is sent after the assignment, so receivers read the new
                            // elevation. The early return means that only the first LEFT part is
                            // updated, even if more than one exists.
                            WeakReferenceMessenger.Default.Send(new Event.Event<WaterLinePart>(EventType.MODIFY, waterLinePart));
                            return;
                        }                            
                    }                                       
                }
            }
        }

        /// <summary>
        /// This follows the same rules as SetElevationLeft, applied to the first MIDDLE_LEFT part.
        /// </summary>
        public void SetElevationMiddleLeft(Stage stage, PhysicalLength newElevation)
        {
            if (newElevation != null)
            {
                if (newElevation.Value.HasValue)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                        {
                            waterLinePart.Elevation.Value = newElevation.Value;
                            logger.Debug("EVENT SND - WaterLinePart Event - MODIFY");
                            WeakReferenceMessenger.Default.Send(new Event.Event<WaterLinePart>(EventType.MODIFY, waterLinePart));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This follows the same rules as SetElevationLeft, applied to the first MIDDLE_RIGHT part.
        /// </summary>
        public void SetElevationMiddleRight(Stage stage, PhysicalLength newElevation)
        {
            if (newElevation != null)
            {
                if (newElevation.Value.HasValue)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                        {
                            waterLinePart.Elevation.Value = newElevation.Value;
                            logger.Debug("EVENT SND - WaterLinePart Event - MODIFY");
                            WeakReferenceMessenger.Default.Send(new Event.Event<WaterLinePart>(EventType.MODIFY, waterLinePart));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This follows the same rules as SetElevationLeft, applied to the first RIGHT part.
        /// </summary>
        public void SetElevationRight(Stage stage, PhysicalLength newElevation)
        {
            if (newElevation != null)
            {
                if (newElevation.Value.HasValue)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                        {
                            waterLinePart.Elevation.Value = newElevation.Value;
                            logger.Debug("EVENT SND - WaterLinePart Event - MODIFY");
                            WeakReferenceMessenger.Default.Send(new Event.Event<WaterLinePart>(EventType.MODIFY, waterLinePart));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first LEFT part of the given Water itself, not only its elevation, or null.
        /// The methods that follow do the same for RIGHT, MIDDLE, MIDDLE_LEFT and MIDDLE_RIGHT.
        /// Only this group covers MIDDLE, which has no elevation getter or setter.
        /// </summary>
        public WaterLinePart GetWaterLinePartLeftByWater(Water water)
        {
            foreach (var waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    return waterLinePart;
                }
            }
            return null;
        }

        public WaterLinePart GetWaterLinePartRightByWater(Water water)
        {
            foreach (var waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    return waterLinePart;
                }
            }
            return null;
        }

        public WaterLinePart GetWaterLinePartMiddleByWater(Water water)
        {
            foreach (var waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    return waterLinePart;
                }
            }
            return null;
        }

        public WaterLinePart GetWaterLinePartMiddleLeftByWater(Water water)
        {
            foreach (var waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                {
                    return waterLinePart;
                }
            }
            return null;
        }

        public WaterLinePart GetWaterLinePartMiddleRightByWater(Water water)
        {
            foreach (var waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                {
                    return waterLinePart;
                }
            }
            return null;
        }


        /// <summary>
        /// Forwards to GetStageByWaterLineId, so both names match on the Id of a stage's Water
        /// object, not on the id of a water line part.
        /// </summary>
        public Stage GetStageByWaterId(int id)
        {
            return GetStageByWaterLineId(id);
        }

        /// <summary>
        /// Returns the first stage, in design-section and stage order, whose Water.Id equals id, or
        /// null when none does.
        /// </summary>
        public Stage GetStageByWaterLineId(int id)
        {
            var mainModelService = ServiceLocator.MainModelService;
            var designSections = mainModelService.GetDesignSections();
            foreach (var designSection in designSections)
            {
                foreach (var stage in designSection.StageList)
                {
                    if (stage.Water.Id == id)
                    {
                        return stage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same three-level scan as GetWaterByWaterLinePartId but returns the stage that
        /// owns the matching part instead of its Water.
        /// </summary>
        public Stage GetStageByWaterLinePartId(int id)
        {
            var mainModelService = ServiceLocator.MainModelService;
            var designSections = mainModelService.GetDesignSections();
            foreach (var designSection in designSections)
            {
                foreach (var stage in designSection.StageList)
                {
                    foreach (var waterLinePart in stage.Water.WaterLineParts)
                    {
                        if (waterLinePart.Id == id)
                        {
                            return stage;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the stage's water with the given object and then refreshes the stage's
        /// surcharges for each side that has a wall and whose water flag asks for a water
        /// surcharge. It sends one MODIFY event carrying the new water, whether or not any
        /// surcharge was recomputed.
        /// </summary>
        public void ModifyWater(Stage stage, Water water)
        {
            var waterType = stage.Water.WaterType;

            // The new water is set before ModelAnalyzer.SetWaterSurcharge runs, so the analyzer
            // receives the stage with its new water already in place.
            stage.Water = water;

            var project = ServiceLocator.MainModelService.GetProject();
            // With the "== true" comparison, any flag value other than true skips this side. A
            // stage whose Surcharges is null is never given surcharges here.
            if (stage.Parent.WallLeft != null && stage.Surcharges != null && water.WaterSurchargeLeftWall == true)
            {
                stage.Surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallLeft, project, stage.Surcharges);
            }

            if (stage.Parent.WallRight != null && stage.Surcharges != null && water.WaterSurchargeRightWall == true)
            {
                // The right-wall call receives the list that the left-wall call returned, so when
                // both sides apply, their results are chained in left-then-right order.
                stage.Surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallRight, project, stage.Surcharges);
            }

            logger.Debug("EVENT SND - Water Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event.Event<Water>(EventType.MODIFY, water));
        }

        /// <summary>
        /// Builds a viewport that is one tenth of the section's x range wide and one fifth of its z
        /// range high, offset by one width and one height from the section's minimum corner. For
        /// example, with X from 0 to 50 and Z from -20 to 10, the width is 5 and the height is 6,
        /// so MinPoint is (5, -14) and MaxPoint is (10, -8). The viewport is not added to the
        /// stage; AddFluxViewPort does that.
        /// </summary>
        public ViewPort CreateDefaultFluxViewPort(Stage stage)
        {
            var designSection = stage.Parent;
            var width = (designSection.XMax.Value.Value - designSection.XMin.Value.Value) / 10;
            var height = (designSection.ZMax.Value.Value - designSection.ZMin.Value.Value) / 5;

            ViewPort defaulViewPort = new(GuidGenerator.GenerateNewGuid());
            defaulViewPort.MinPoint = new PointXZ(designSection.XMin.Value.Value + width, designSection.ZMin.Value.Value + height);
            defaulViewPort.MaxPoint = new PointXZ(defaulViewPort.MinPoint.X.Value.Value + width, defaulViewPort.MinPoint.Z.Value.Value + height);

            return defaulViewPort;
        }

        /// <summary>
        /// Replaces the first flux viewport whose Id matches with the given instance. When no Id
        /// matches, the list is left unchanged but the MODIFY event is still sent. FluxViewPorts
        /// must already exist, because only AddFluxViewPort creates the list.
        /// </summary>
        public void ModifyFluxViewPort(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.FluxViewPorts.Count; i++)
            {
                if (stage.Water.FluxViewPorts[i].Id == viewPort.Id)
                {
                    stage.Water.FluxViewPorts[i] = viewPort;
                    // The loop stops at the first match, so if there are duplicate Ids, later
                    // entries keep their old objects.
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.MODIFY, viewPort));
        }

        /// <summary>
        /// Appends the viewport without checking whether its Id is already present. Adding the same
        /// viewport twice leaves two entries, and Modify and Delete then reach only the first of
        /// them.
        /// </summary>
        public void AddFluxViewPort(Stage stage, ViewPort viewPort)
        {
            if (stage.Water.FluxViewPorts == null)
            {
                // The collection expression gives an empty list of the property's type, so the
                // first add on a water that has no list works.
                stage.Water.FluxViewPorts = [];
            }
            stage.Water.FluxViewPorts.Add(viewPort);
            logger.Debug("EVENT SND - ViewPort Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.ADD, viewPort));
        }

        /// <summary>
        /// Removes the first flux viewport with a matching Id. The event carries the caller's
        /// instance rather than the removed one, and it is sent even when nothing was removed.
        /// </summary>
        public void DeleteFluxViewPort(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.FluxViewPorts.Count; i++)
            {
                if (stage.Water.FluxViewPorts[i].Id == viewPort.Id)
                {
                    stage.Water.FluxViewPorts.RemoveAt(i);
                    // Stopping after RemoveAt matters, because the removal shifts later items down
                    // by one and continuing would skip the next index.
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - DELETE");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.DELETE, viewPort));
        }

        /// <summary>
        /// Both corners are separate PointXZ objects built from the given point, so the inspector
        /// starts as a zero-size box at that location. Like the flux default, it is returned
        /// without being added to the stage.
        /// </summary>
        public ViewPort CreateDefaultPressureInspector(Stage stage, PointXZ point)
        {
            var designSection = stage.Parent;

            ViewPort defaulViewPort = new(GuidGenerator.GenerateNewGuid());
            defaulViewPort.MinPoint = new PointXZ(point);
            defaulViewPort.MaxPoint = new PointXZ(point);

            return defaulViewPort;
        }

        /// <summary>
        /// Matches by Id and swaps in the given instance, with the same rules as
        /// ModifyFluxViewPort, but on PressureInspectors. That list must not be null.
        /// </summary>
        public void ModifyPressureInspector(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.PressureInspectors.Count; i++)
            {
                if (stage.Water.PressureInspectors[i].Id == viewPort.Id)
                {
                    stage.Water.PressureInspectors[i] = viewPort;
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.MODIFY, viewPort));
        }

        /// <summary>
        /// Creates PressureInspectors on first use and appends without checking for duplicates,
        /// then sends ADD.
        /// </summary>
        public void AddPressureInspector(Stage stage, ViewPort viewPort)
        {
            if (stage.Water.PressureInspectors == null)
            {
                stage.Water.PressureInspectors = [];
            }
            stage.Water.PressureInspectors.Add(viewPort);
            logger.Debug("EVENT SND - ViewPort Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.ADD, viewPort));
        }

        /// <summary>
        /// Removes the first pressure inspector with a matching Id and always sends DELETE with the
        /// caller's instance.
        /// </summary>
        public void DeletePressureInspector(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.PressureInspectors.Count; i++)
            {
                if (stage.Water.PressureInspectors[i].Id == viewPort.Id)
                {
                    stage.Water.PressureInspectors.RemoveAt(i);
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - DELETE");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.DELETE, viewPort));
        }

        /// <summary>
        /// Uses the same sizing as CreateDefaultFluxViewPort: one tenth of the x range and one
        /// fifth of the z range, offset by one step from the minimum corner. The result is not
        /// added to the stage.
        /// </summary>
        public ViewPort CreateDefaultPipingInspector(Stage stage)
        {
            var designSection = stage.Parent;
            var width = (designSection.XMax.Value.Value - designSection.XMin.Value.Value) / 10;
            var height = (designSection.ZMax.Value.Value - designSection.ZMin.Value.Value) / 5;

            ViewPort defaulViewPort = new(GuidGenerator.GenerateNewGuid());
            defaulViewPort.MinPoint = new PointXZ(designSection.XMin.Value.Value + width, designSection.ZMin.Value.Value + height);
            defaulViewPort.MaxPoint = new PointXZ(defaulViewPort.MinPoint.X.Value.Value + width, defaulViewPort.MinPoint.Z.Value.Value + height);

            return defaulViewPort;
        }

        /// <summary>
        /// This is the same replace-by-Id pattern, on PipingInspectors, which must already exist.
        /// MODIFY is sent even when nothing matched.
        /// </summary>
        public void ModifyPipingInspector(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.PipingInspectors.Count; i++)
            {
                if (stage.Water.PipingInspectors[i].Id == viewPort.Id)
                {
                    stage.Water.PipingInspectors[i] = viewPort;
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.MODIFY, viewPort));
        }

        /// <summary>
        /// Creates PipingInspectors lazily, appends the viewport and sends ADD, with no
        /// duplicate-Id check.
        /// </summary>
        public void AddPipingInspector(Stage stage, ViewPort viewPort)
        {
            if (stage.Water.PipingInspectors == null)
            {
                stage.Water.PipingInspectors = [];
            }
            stage.Water.PipingInspectors.Add(viewPort);
            logger.Debug("EVENT SND - ViewPort Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.ADD, viewPort));
        }

        /// <summary>
        /// Removes the first piping inspector whose Id matches and sends DELETE whether or not one
        /// was found.
        /// </summary>
        public void DeletePipingInspector(Stage stage, ViewPort viewPort)
        {
            for (int i = 0; i < stage.Water.PipingInspectors.Count; i++)
            {
                if (stage.Water.PipingInspectors[i].Id == viewPort.Id)
                {
                    stage.Water.PipingInspectors.RemoveAt(i);
                    break;
                }
            }
            logger.Debug("EVENT SND - ViewPort Event - DELETE");
            WeakReferenceMessenger.Default.Send(new Event.Event<ViewPort>(EventType.DELETE, viewPort));
        }

        /// <summary>
        /// Method that verify if a WaterLinePart belongs at water of type Lining, based on if the model containt, or not a wall
        /// </summary>
        public bool IsWaterLinePartLining(WaterLinePart waterLinePart, Stage stage)
        {
            bool result = false;

            // The water is found by searching the whole model for the part's Id, not taken from
            // stage.Water. If no water owns the part, the result stays false.
            var water = GetWaterByWaterLinePartId(waterLinePart.Id);

            // The excavation type comes from the stage's design section and picks which lining
            // flags count for each side.
            var excavationType = ModelAnalyzer.GetExcavationType(stage.Parent);

            if (water != null)
            {
                var waterLinePartLeft = GetWaterLinePartLeftByWater(water);
                var waterLinePartRight = GetWaterLinePartRightByWater(water);
                var waterLinePartMiddle = GetWaterLinePartMiddleByWater(water);
                var waterLinePartMiddleLeft = GetWaterLinePartMiddleLeftByWater(water);
                var waterLinePartMiddleRight = GetWaterLinePartMiddleRightByWater(water);

                // A wall counts only if it exists and IsEnabled is true, so a disabled wall is
                // treated as absent below.
                var wallLeft = stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled ? stage.Parent.WallLeft : null;
                var wallRight = stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled ? stage.Parent.WallRight : null;

                // A LEFT part is lining when an enabled left wall is present, LiningLeftWall is
                // true, and the type is BinTypeWalls or LeftSideExcavation. Without an enabled
                // left wall, it is lining only under LeftSideExcavation with LiningRightWall set.
                // An enabled left wall with LiningLeftWall false gives false.
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    if (wallLeft != null && water.LiningLeftWall == true)
                    {
                        if (excavationType == ProblemTypeEnum.BinTypeWalls || excavationType == ProblemTypeEnum.LeftSideExcavation)
                        {
                            result = true;
                        }
                    }
                    else if (wallLeft == null && water.LiningRightWall == true && excavationType == ProblemTypeEnum.LeftSideExcavation)
                    {
                        result = true;
                    }
                }

                // This is the mirror of the LEFT rule. It uses the enabled right wall with
                // LiningRightWall for BinTypeWalls or RightSideExcavation, and otherwise
                // LiningLeftWall under RightSideExcavation.
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    if (wallRight != null && water.LiningRightWall == true)
                    {
                        if (excavationType == ProblemTypeEnum.BinTypeWalls || excavationType == ProblemTypeEnum.RightSideExcavation)
                        {
                            result = true;
                        }
                    }
                    else if (wallRight == null && water.LiningLeftWall == true && excavationType == ProblemTypeEnum.RightSideExcavation)
                    {
                        result = true;
                    }
                }

                // The MIDDLE rule ignores whether the walls are present or enabled. It is true
                // when LiningLeftWall is set under FacingWalls or RightSideExcavation, or when
                // LiningRightWall is set under FacingWalls or LeftSideExcavation. For example, a
                // MIDDLE part under FacingWalls with only LiningRightWall true gives true.
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    if (water.LiningLeftWall == true)
                    {
                        if (excavationType == ProblemTypeEnum.FacingWalls || excavationType == ProblemTypeEnum.RightSideExcavation)
                        {
                            result = true;
                        }
                    }
                    if (water.LiningRightWall == true)
                    {
                        if (excavationType == ProblemTypeEnum.FacingWalls || excavationType == ProblemTypeEnum.LeftSideExcavation)
                        {
                            result = true;
                        }
                    }
                }

                // MIDDLE_LEFT applies only the left-flag half of the MIDDLE rule, and MIDDLE_RIGHT
                // below applies only the right-flag half.
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT && water.LiningLeftWall == true)
                {
                    if (excavationType == ProblemTypeEnum.FacingWalls || excavationType == ProblemTypeEnum.RightSideExcavation)
                    {
                        result = true;
                    }
                }

                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT && water.LiningRightWall == true)
                {
                    if (excavationType == ProblemTypeEnum.FacingWalls || excavationType == ProblemTypeEnum.LeftSideExcavation)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the water line polyline start exactly at the section's XMin and end exactly at its
        /// XMax, extending it flat or cutting it back as needed. It treats the first and last list
        /// entries as the two ends, so the points are expected to be ordered by x. A null or empty
        /// list is left as it is, and no event is sent.
        /// </summary>
        public void RecalculateAfterDesignSectionModify(DesignSection designSection, Stage stage)
        {
            var water = stage.Water;

            if (water.WaterLinePoints != null && water.WaterLinePoints.Count > 0)
            {
                double xMinDS = designSection.XMin.Value.Value;
                double xMaxDS = designSection.XMax.Value.Value;
                double zMinDS = designSection.ZMin.Value.Value;
                double zMaxDS = designSection.ZMax.Value.Value;

                // When the line starts to the right of XMin, a point at XMin with the first
                // point's height is put in front, which extends the first level horizontally.
                if (water.WaterLinePoints[0].X.Value.Value > xMinDS)
                {
                    water.WaterLinePoints.Insert(0, new PointXZ(xMinDS, water.WaterLinePoints[0].Z.Value.Value));
                }
                else if (water.WaterLinePoints[0].X.Value.Value < xMinDS)
                {
                    // The removals are collected first so that the list is not changed while it is
                    // being enumerated. Every point left of XMin is dropped, wherever it sits in
                    // the list.
                    var pointsToRemove = new List<PointXZ>();
                    foreach (var waterLinePoint in water.WaterLinePoints)
                    {
                        if (waterLinePoint.X.Value.Value < xMinDS)
                        {
                            pointsToRemove.Add(waterLinePoint);
                        }
                    }

                    foreach (var pointToRemove in pointsToRemove)
                    {
                        water.WaterLinePoints.Remove(pointToRemove);
                    }

                    // If every point lay left of XMin, the line restarts as a single point at XMin
                    // and the section's ZMax. The right-end step then adds (XMax, ZMax), leaving a
                    // flat line at the top of the section.
                    if (water.WaterLinePoints.Count > 0)
                    {
                        water.WaterLinePoints.Insert(0, new PointXZ(xMinDS, water.WaterLinePoints[0].Z.Value.Value));
                    }
                    else
                    {
                        water.WaterLinePoints.Add(new PointXZ(xMinDS, zMaxDS));
                    }
                }

                // This step runs after the left end has been adjusted, so the list holds at least
                // one point here. It mirrors the left-end logic: extend with the last point's
                // height, or drop every point beyond XMax and close the line at XMax.
                if (water.WaterLinePoints[^1].X.Value.Value < xMaxDS)
                {
                    water.WaterLinePoints.Add(new PointXZ(xMaxDS, water.WaterLinePoints[^1].Z.Value.Value));
                }
                else if (water.WaterLinePoints[^1].X.Value.Value > xMaxDS)
                {
                    var pointsToRemove = new List<PointXZ>();
                    foreach (var waterLinePoint in water.WaterLinePoints)
                    {
                        if (waterLinePoint.X.Value.Value > xMaxDS)
                        {
                            pointsToRemove.Add(waterLinePoint);
                        }
                    }

                    foreach (var pointToRemove in pointsToRemove)
                    {
                        water.WaterLinePoints.Remove(pointToRemove);
                    }

                    if (water.WaterLinePoints.Count > 0)
                    {
                        water.WaterLinePoints.Add(new PointXZ(xMaxDS, water.WaterLinePoints[^1].Z.Value.Value));
                    }
                    else
                    {
                        // This is reached only when every remaining point lay right of XMax. The
                        // line then falls back to a single point at XMax and ZMax.
                        water.WaterLinePoints.Add(new PointXZ(xMaxDS, zMaxDS));
                    }
                }
            }
        }
    }
}
