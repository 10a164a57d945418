/*
 * Turns the model of one stage into drawing objects, and guards edits to reinforcement items in
 * that stage. Each Draw method replaces its list field with a new list (or resets its single
 * object), then, depending on `_graphicOptions` and on what the model holds, creates one drawing
 * object per visible item. The drawing objects share `_geometryInfo` and the same family of
 * canvases (drawing, sensitive, edit, overlay, extra info). The helper methods show warning or
 * confirmation dialogs for default rebars, shear reinforcements and deletions, and queue rebar
 * deletions through `CommandManager`. `GetPointS` maps the mouse position onto `MainCanvas` and
 * can clamp it to the design section's rectangle.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Line = System.Windows.Shapes.Line;
using MessageBox = System.Windows.MessageBox;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel

    {
        /// <summary>
        /// Returns true only when the rebar's Id equals the Id of the first entry in `LeftRebars`
        /// or in `RightRebars`; later entries never count as default. For example, with
        /// `LeftRebars` [A, B] and rebar B the result is false and no dialog appears. On true it
        /// also shows the warning dialog, so a caller gets both the answer and the user message
        /// from one call.
        /// </summary>
        private bool IsDefaultRebar(Rebar rebar, LongitudinalReinforcement longReinf)
        {
            bool result = false;
            // The Count > 0 test comes first so that `ElementAt(0)` is never reached on an empty
            // side. If the left side matches, the right side is not examined.
            if (longReinf.LeftRebars.Count > 0 && longReinf.LeftRebars.ElementAt(0).Id.Equals(rebar.Id))
                result = true;
            else if (longReinf.RightRebars.Count > 0 && longReinf.RightRebars.ElementAt(0).Id.Equals(rebar.Id))
                result = true;
            // The dialog appears only on the true path; a false result returns silently.
            if (result)
                MessageBox.Show(GlobalRes.MessageBox_DefaultRebar,
                                GlobalRes.MessageBox_Warning,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
            return result;
        }

        /// <summary>
        /// Same rule as `IsDefaultRebar`, applied to the shear list: only the first entry of
        /// `ShearReinforcementsList` is treated as the default. There is no count check, so the
        /// list must hold at least one entry; `ElementAt(0)` on an empty sequence throws. On true
        /// the default-shear warning is shown before returning.
        /// </summary>
        private bool IsDefaultShear(ShearReinforcement shear, LongitudinalReinforcement longReinf)
        {
            bool result = false;
            if (longReinf.ShearReinforcementsList.ElementAt(0).Id.Equals(shear.Id))
                result = true;
            if (result)
                MessageBox.Show(GlobalRes.MessageBox_DefaultShear,
                                GlobalRes.MessageBox_Warning,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
            return result;
        }

        /// <summary>
        /// Asks the user to confirm a deletion with a Yes/No warning dialog. Only a Yes answer
        /// gives true; every other result gives false.
        /// </summary>
        private bool ConfirmElementElimination()
        {
            var result = MessageBox.Show(GlobalRes.MessageBox_DeleteElement,
                                         GlobalRes.MessageBox_Warning,
                                         MessageBoxButton.YesNo,
                                         MessageBoxImage.Warning);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Decides which side holds the rebar by matching Ids, searching `LeftRebars` first, and
        /// registers the matching side-specific delete action with `CommandManager`. If the Id
        /// appears on neither side, nothing is registered. This method does not itself call
        /// `IsDefaultRebar` or `ConfirmElementElimination`.
        /// </summary>
        private void DeleteSelectedRebar(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
        {
            if (longitudinalReinforcement.LeftRebars.Any(x => x.Id.Equals(rebar.Id)))
            {
                CommandManager.RegisterActionRequest(new DeleteLeftRebarAction(rebar, longitudinalReinforcement));
            }
            else if (longitudinalReinforcement.RightRebars.Any(x => x.Id.Equals(rebar.Id)))
            {
                CommandManager.RegisterActionRequest(new DeleteRightRebarAction(rebar, longitudinalReinforcement));
            }
        }

        /// <summary>
        /// Shortcut overload that passes false for both snapping flags.
        /// </summary>
        public Point GetPointS(System.Windows.Input.MouseEventArgs e, bool intoDesignSection)
        {
            return GetPointS(e, intoDesignSection, false, false);
        }

        /// <summary>
        /// Reads the pointer position relative to `MainCanvas`, in canvas units. When
        /// `intoDesignSection` is true, it clamps each coordinate into the screen image of the
        /// design section's rectangle; otherwise it returns the raw position.
        /// </summary>
        public Point GetPointS(System.Windows.Input.MouseEventArgs e, bool intoDesignSection, bool snapToPoint, bool snapToGrid)
        {
            var pointS = e.GetPosition(MainCanvas);

            if (intoDesignSection)
            {
                // The stage's parent design section supplies the bounds; its XMin, XMax, ZMin and
                // ZMax must all hold values, because `.Value.Value` unwraps them.
                DesignSection designSection = _stage.Parent;

                // Both X bounds are converted from model to screen units before comparing. For
                // example, if `XPtoXS(XMin)` is 50 and `XPtoXS(XMax)` is 650, a pointer at X = 10
                // becomes 50 and one at X = 700 becomes 650.
                if (pointS.X < _geometryInfo.XPtoXS(designSection.XMin.Value.Value))
                    pointS.X = _geometryInfo.XPtoXS(designSection.XMin.Value.Value);

                if (pointS.X > _geometryInfo.XPtoXS(designSection.XMax.Value.Value))
                    pointS.X = _geometryInfo.XPtoXS(designSection.XMax.Value.Value);

                // The Y clamp uses `ZMax` as the lower screen bound and `ZMin` as the upper one,
                // so higher model elevations map to smaller screen Y. For example, with
                // `ZPtoYS(ZMax)` = 40 and `ZPtoYS(ZMin)` = 400, Y = 20 becomes 40 and Y = 450
                // becomes 400.
                if (pointS.Y < _geometryInfo.ZPtoYS(designSection.ZMax.Value.Value))
                    pointS.Y = _geometryInfo.ZPtoYS(designSection.ZMax.Value.Value);

                if (pointS.Y > _geometryInfo.ZPtoYS(designSection.ZMin.Value.Value))
                    pointS.Y = _geometryInfo.ZPtoYS(designSection.ZMin.Value.Value);

            }

            return pointS;
        }

        /// <summary>
        /// Builds the design section outline from its four model-space corners and stores it in
        /// `DesignSectionFigure`, replacing any previous figure.
        /// </summary>
        public void CreateDesignSectionFigure(DesignSection designSection)
        {
            // The corners are added in the order bottom-left, bottom-right, top-right, top-left,
            // so each pair of consecutive points, and the last and first, share one edge of the
            // rectangle.
            var cornerList = new List<PointXZ>();
            cornerList.Add(new PointXZ(designSection.XMin, designSection.ZMin));
            cornerList.Add(new PointXZ(designSection.XMax, designSection.ZMin));
            cornerList.Add(new PointXZ(designSection.XMax, designSection.ZMax));
            cornerList.Add(new PointXZ(designSection.XMin, designSection.ZMax));

            DesignSectionFigure = new DesignSectionFigure(_geometryInfo,
                DesignSectionCanvas,
                designSection,
                cornerList);
            // `Recalculate` is called once the figure has been built with its canvas and corners,
            // before the method returns.
            DesignSectionFigure.Recalculate();
        }

        /// <summary>
        /// Rebuilds `SoilLayerDOList` with one drawing object per polygonal profile of each soil
        /// layer for this stage. The two guards return before the list is reset, so when there is
        /// no stratigraphy, or no (or null) stage data for this stage, the previous list stays in
        /// place.
        /// </summary>
        public void DrawSoilLayer()
        {
            if (_stage.Parent.Stratigraphy == null || !_stage.Parent.StageSoilLayerStageDependentData.ContainsKey(_stage))
                return;
            if (_stage.Parent.StageSoilLayerStageDependentData[_stage] == null)
                return;

            Stratigraphy stratigraphy = _stage.Parent.Stratigraphy;
            List<SoilLayerStageDependentData> soilLayerStageDependentDatas = _stage.Parent.StageSoilLayerStageDependentData[_stage];

            // `CutLayers` runs on every path past the guards, including when soil drawing is
            // turned off. The profiles are read after this call.
            ServiceLocator.MainModelService.CutLayers(_stage);
            // The list is reset before the `DrawSoil` check, so with soil drawing off the list
            // ends up empty rather than stale.
            SoilLayerDOList = new List<SoilLayerDO>();
            if (this._graphicOptions.DrawSoil)
            {
                // Layers and stage data are paired by the same index `i`. The stage-data list must
                // therefore have at least as many entries as `SoilLayers`, in the same order. A
                // layer split into several profiles yields several objects: 3 layers with 1, 2 and
                // 1 profiles give 4 objects.
                for (int i = 0; i < _stage.Parent.Stratigraphy.SoilLayers.Count; i++)
                {
                    for (int j = 0; j < soilLayerStageDependentDatas[i].PolygonalProfiles.Count; j++)
                    {
                        SoilLayerDO soilLayerDO = new SoilLayerDO(_geometryInfo, SoilLayerCanvas, SoilLayerSensitiveCanvas, EditCanvas, OverlayedInfoCanvas,
                                                                  ExtraInfoCanvas, _stage, stratigraphy.SoilLayers[i],
                                                                  soilLayerStageDependentDatas[i].PolygonalProfiles[j].Points, _graphicOptions);
                        SoilLayerDOList.Add(soilLayerDO);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every water-related drawing collection for the stage. All seven lists are
        /// recreated and `WaterCustomLineDO` is cleared on each call, so with water drawing off, or
        /// with null water, everything ends up empty. The water type then selects one of three
        /// branches: linear parts with optional seepage results, tabular wall pressures, or a
        /// single custom line. Well points are added afterwards for any water type.
        /// </summary>
        public void DrawWater(Water water)
        {
            WaterLinePartDOList = new List<WaterLinePartDO>();
            WaterLiningDOList = new List<WaterLiningDO>();
            WaterTableDOList = new List<WaterTableDO>();
            WellPointDOList = new List<WellPointDO>();
            FluxViewPortDOList = new List<FluxViewPortDO>();
            PressureInspectorDOList = new List<PressureInspectorDO>();
            PipingInspectorDOList = new List<PipingInspectorDO>();
            WaterCustomLineDO = null;
            if (_graphicOptions.DrawWater && water != null)
            {
                if (water.WaterType == WaterTypeEnum.LINEAR && water.WaterLineParts != null)
                {
                    foreach (var item in water.WaterLineParts)
                    {
                        // Each linear water part goes into exactly one of two lists, lining or
                        // plain line part, according to the water line service's test for this
                        // stage.
                        if (ServiceLocator.WaterLineService.IsWaterLinePartLining(item, Stage))
                        {
                            WaterLiningDO waterLiningDO = new WaterLiningDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                            OverlayedInfoCanvas, item);
                            WaterLiningDOList.Add(waterLiningDO);
                        }
                        else
                        {
                            WaterLinePartDO waterLinePartDO = new WaterLinePartDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                  OverlayedInfoCanvas, ExtraInfoCanvas, item);
                            WaterLinePartDOList.Add(waterLinePartDO);
                        }
                    }

                    // Seepage results are drawn only when filtration analysis is switched on and
                    // the filtration service reports valid results for the stage.
                    if (water.UseFiltrationAnalysis)
                    {
                        // Any exception raised inside this block is caught and logged at debug
                        // level. Objects added before the failure stay in their lists, so the view
                        // can show a partial set of seepage results.
                        try
                        {
                            if(ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(Stage))
                            {
                                if (Stage.Parent.WallLeft != null)
                                {
                                    if (Stage.Parent.WallLeft.IsEnabled)
                                    {
                                        // `GetPressuresOnWall` is called with the same wall, stage
                                        // and side flag just before each seepage object is built,
                                        // and its return value is not used here. The flag is
                                        // passed as true and then false, giving two objects per
                                        // enabled wall.
                                        ServiceLocator.FiltrationService.GetPressuresOnWall(Stage.Parent.WallLeft, Stage, true);
                                        var waterTableSeepageDO_LeftSIdeLeft = new WaterTableSeepageDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                       OverlayedInfoCanvas, water, Stage.Parent.WallLeft, Stage,
                                                                                                       ServiceLocator.ApplicationService.CurrentDesignAssumption, true);
                                        WaterTableDOList.Add(waterTableSeepageDO_LeftSIdeLeft);

                                        ServiceLocator.FiltrationService.GetPressuresOnWall(Stage.Parent.WallLeft, Stage, false);
                                        var waterTableSeepageDO_LeftSideRight = new WaterTableSeepageDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                        OverlayedInfoCanvas, water, Stage.Parent.WallLeft, Stage,
                                                                                                        ServiceLocator.ApplicationService.CurrentDesignAssumption, false);
                                        WaterTableDOList.Add(waterTableSeepageDO_LeftSideRight);
                                    }
                                }

                                // The right wall follows the same steps as the left one, so with
                                // both walls present and enabled `WaterTableDOList` receives four
                                // seepage objects, left wall first.
                                if (Stage.Parent.WallRight != null)
                                {
                                    if (Stage.Parent.WallRight.IsEnabled)
                                    {
                                        ServiceLocator.FiltrationService.GetPressuresOnWall(Stage.Parent.WallRight, Stage, true);
                                        var waterTableSeepageDO_RightSIdeLeft = new WaterTableSeepageDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                        OverlayedInfoCanvas, water, Stage.Parent.WallRight, Stage,
                                                                                                        ServiceLocator.ApplicationService.CurrentDesignAssumption, true);
                                        WaterTableDOList.Add(waterTableSeepageDO_RightSIdeLeft);

                                        ServiceLocator.FiltrationService.GetPressuresOnWall(Stage.Parent.WallRight, Stage, false);
                                        var waterTableSeepageDO_RightSideRight = new WaterTableSeepageDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                         OverlayedInfoCanvas, water, Stage.Parent.WallRight, Stage,
                                                                                                         ServiceLocator.ApplicationService.CurrentDesignAssumption, false);
                                        WaterTableDOList.Add(waterTableSeepageDO_RightSideRight);
                                    }


                                }
                                // The flux view ports and the two kinds of inspectors are read
                                // from `Stage.Water`, not from the `water` argument. Each entry is
                                // converted with `ViewPortTO.CreateTO` before its drawing object
                                // is created.
                                if (Stage.Water.FluxViewPorts != null)
                                {
                                    foreach (var viewPort in Stage.Water.FluxViewPorts)
                                    {
                                        var p = new FluxViewPortDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                   OverlayedInfoCanvas, ExtraInfoCanvas, Stage, ViewPortTO.CreateTO(viewPort));
                                        FluxViewPortDOList.Add(p);
                                    }
                                }
                                if (Stage.Water.PressureInspectors != null)
                                {
                                    foreach (var viewPort in Stage.Water.PressureInspectors)
                                    {
                                        var p = new PressureInspectorDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                        OverlayedInfoCanvas, ExtraInfoCanvas, Stage, ViewPortTO.CreateTO(viewPort));
                                        PressureInspectorDOList.Add(p);
                                    }
                                }
                                if (Stage.Water.PipingInspectors != null)
                                {
                                    foreach (var viewPort in Stage.Water.PipingInspectors)
                                    {
                                        var p = new PipingInspectorDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                      OverlayedInfoCanvas, ExtraInfoCanvas, Stage, ViewPortTO.CreateTO(viewPort));
                                        PipingInspectorDOList.Add(p);
                                    }
                                }
                            }

                           
                        }
                        catch
                        {
                            // Only a fixed message is logged; the caught exception itself is not
                            // passed to the logger.
                            logger.Debug("invalid state for drawing seepage results");
                        }
                        
                        
                    }
                }
                else if (water.WaterType == WaterTypeEnum.TABULAR)
                {
                    // In tabular mode, each enabled wall side whose pressure data in `Stage.Water`
                    // is non-null adds two objects, a water level and a pressure diagram. That
                    // gives up to eight objects. The boolean true corresponds to the `_SideLeft`
                    // data and false to `_SideRight`.
                    if (Stage.Parent.WallLeft != null)
                    {
                        if (Stage.Parent.WallLeft.IsEnabled)
                        {
                            if (Stage.Water.WaterTablePressureWallLeft_SideLeft != null)
                            {
                                WaterTableDO waterTableLevelDOLeft = new WaterTableLevelDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                           OverlayedInfoCanvas, water, Stage.Parent.WallLeft, true);
                                WaterTableDOList.Add(waterTableLevelDOLeft);
                                WaterTableDO waterTablePressuresDOLeft = new WaterTablePressuresDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                    OverlayedInfoCanvas, water, Stage.Parent.WallLeft, true);
                                WaterTableDOList.Add(waterTablePressuresDOLeft);
                            }
                            if (Stage.Water.WaterTablePressureWallLeft_SideRight != null)
                            {
                                WaterTableDO waterTableLevelDORight = new WaterTableLevelDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                            OverlayedInfoCanvas, water, Stage.Parent.WallLeft, false);
                                WaterTableDOList.Add(waterTableLevelDORight);
                                WaterTableDO waterTablePressuresDORight = new WaterTablePressuresDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                    OverlayedInfoCanvas, water, Stage.Parent.WallLeft, false);
                                WaterTableDOList.Add(waterTablePressuresDORight);
                            }

                        }
                    }

                    if (Stage.Parent.WallRight != null)
                    {
                        if (Stage.Parent.WallRight.IsEnabled)
                        {
                            if (Stage.Water.WaterTablePressureWallRight_SideLeft != null)
                            {
                                WaterTableDO waterTableLevelDOLeft = new WaterTableLevelDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, water, Stage.Parent.WallRight, true);
                                WaterTableDOList.Add(waterTableLevelDOLeft);
                                WaterTableDO waterTablePressuresDOLeft = new WaterTablePressuresDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                   OverlayedInfoCanvas, water, Stage.Parent.WallRight, true);
                                WaterTableDOList.Add(waterTablePressuresDOLeft);
                            }
                            if (Stage.Water.WaterTablePressureWallRight_SideRight != null)
                            {

                                WaterTableDO waterTableLevelDORight = new WaterTableLevelDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                            OverlayedInfoCanvas, water, Stage.Parent.WallRight, false);
                                WaterTableDOList.Add(waterTableLevelDORight);
                                WaterTableDO waterTablePressuresDORight = new WaterTablePressuresDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas,
                                                                                                    OverlayedInfoCanvas, water, Stage.Parent.WallRight, false);
                                WaterTableDOList.Add(waterTablePressuresDORight);
                            }
                        }
                    }
                }
                else if (water.WaterType == WaterTypeEnum.CUSTOM)
                {
                    // Custom water produces a single object, not a list entry, built from the
                    // water's line points and the graphic options.
                    WaterCustomLineDO = new WaterCustomLineDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, Stage, water,
                                                              water.WaterLinePoints, this._graphicOptions);
                }
                // Well points are handled after the type branches and so appear with any water
                // type. Each one's `IsEnabled` flag is passed to its drawing object, so disabled
                // well points are still created.
                if (water.WellPointList != null)
                {
                    foreach (var wellPoint in water.WellPointList)
                    {
                        WellPointDO wellPointDO = new WellPointDO(_geometryInfo, WaterCanvas, WaterSensitiveCanvas, EditCanvas, OverlayedInfoCanvas,
                                                                  wellPoint, wellPoint.IsEnabled);
                        WellPointDOList.Add(wellPointDO);
                    }
                }
            }
        }

        /// <summary>
        /// Recreates `TopLinePartDOList` with one drawing object per top-line part. It stays empty
        /// when top-line drawing is off, the top line is null, or it has no parts.
        /// </summary>
        public void DrawTopLine(TopLine topLine)
        {
            TopLinePartDOList = new List<TopLinePartDO>();
            if (this._graphicOptions.DrawTopLine && topLine != null)
            {
                if (topLine.TopLineParts != null)
                {
                    foreach (var item in topLine.TopLineParts)
                    {
                        TopLinePartDO topLinePartDO = new TopLinePartDO(_geometryInfo, TopLineCanvas, TopLineSensitiveCanvas, EditCanvas,
                                                                        OverlayedInfoCanvas, ExtraInfoCanvas, item);
                        TopLinePartDOList.Add(topLinePartDO);
                    }
                }

            }
        }

        /// <summary>
        /// Recreates `SurchargesPartDOList` with up to four parts. The two booleans passed to each
        /// part are (left side, uphill), so uphill-left is (true, true) and downhill-right is
        /// (false, false). A part is created only when its value object exists, holds a value and
        /// that value is non-zero. For example, uphill-left 10, downhill-left 0, uphill-right null
        /// and downhill-right 5 give two parts.
        /// </summary>
        public void DrawSurcharges(Surcharges surcharges)
        {
            SurchargesPartDOList = new List<SurchargesPartDO>();
            if (this._graphicOptions.DrawSurcharges && surcharges != null)
            {
                if (surcharges.IncludeSurcharges)
                {
                    // `IsVisible` is cast to `bool?` and unwrapped with `.Value`, so a null result
                    // would throw here rather than count as hidden.
                    if (((bool?)surcharges.IsVisible).Value)
                    {

                        if (surcharges.UphillSurchargeLeft != null)
                        {
                            if (surcharges.UphillSurchargeLeft.Value.HasValue && surcharges.UphillSurchargeLeft.Value.Value != 0)
                            {
                                SurchargesPartDO surchargesPartDO = new SurchargesPartDO(_geometryInfo, SurchargesCanvas, SurchargesSensitiveCanvas, EditCanvas,
                                                                                         OverlayedInfoCanvas, ExtraInfoCanvas, surcharges, true, true);
                                SurchargesPartDOList.Add(surchargesPartDO);
                            }
                        }

                        if (surcharges.DownhillSurchargeLeft != null)
                        {
                            if (surcharges.DownhillSurchargeLeft.Value.HasValue && surcharges.DownhillSurchargeLeft.Value.Value != 0)
                            {
                                SurchargesPartDO surchargesPartDO = new SurchargesPartDO(_geometryInfo, SurchargesCanvas, SurchargesSensitiveCanvas, EditCanvas,
                                                                                         OverlayedInfoCanvas, ExtraInfoCanvas, surcharges, true, false);
                                SurchargesPartDOList.Add(surchargesPartDO);
                            }
                        }


                        if (surcharges.UphillSurchargeRight != null)
                        {
                            if (surcharges.UphillSurchargeRight.Value.HasValue && surcharges.UphillSurchargeRight.Value.Value != 0)
                            {
                                SurchargesPartDO surchargesPartDO = new SurchargesPartDO(_geometryInfo, SurchargesCanvas, SurchargesSensitiveCanvas, EditCanvas,
                                                                                         OverlayedInfoCanvas, ExtraInfoCanvas, surcharges, false, true);
                                SurchargesPartDOList.Add(surchargesPartDO);
                            }
                        }

                        if (surcharges.DownhillSurchargeRight != null)
                        {
                            if (surcharges.DownhillSurchargeRight.Value.HasValue && surcharges.DownhillSurchargeRight.Value.Value != 0)
                            {
                                SurchargesPartDO surchargesPartDO = new SurchargesPartDO(_geometryInfo, SurchargesCanvas, SurchargesSensitiveCanvas, EditCanvas,
                                                                                         OverlayedInfoCanvas, ExtraInfoCanvas, surcharges, false, false);
                                SurchargesPartDOList.Add(surchargesPartDO);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recreates `ZcutDOList`, which holds at most one object. It is filled only when the
        /// analysis property has stage data for this stage, and that data's Zcut exists, is active
        /// and has a quota with a value. If any of these checks fails, the list stays empty.
        /// </summary>
        public void DrawZcut()
        {
            ZcutDOList = new List<ZcutDO>();
            if (_stage.Parent.AnalysisProperty != null)
            {

                if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData != null)
                {
                    if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(_stage))
                    {
                        if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].Zcut != null)
                        {
                            if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].Zcut.Active)
                            {
                                if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].Zcut.Quota != null)
                                {
                                    if (_stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage].Zcut.Quota.Value.HasValue)
                                    {
                                        ZcutDO zcutDO = new ZcutDO(_geometryInfo, ZcutCanvas, ZcutSensitiveCanvas, EditCanvas,
                                                                   OverlayedInfoCanvas, ExtraInfoCanvas,
                                                                   _stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[_stage], _stage, true);
                                        ZcutDOList.Add(zcutDO);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recreates `MeasureDOList` with one drawing object per measure whose `IsVisible` is true.
        /// Hidden measures get no drawing object, and a null measure list leaves the list empty.
        /// </summary>
        public void DrawMeasure()
        {
            MeasureDOList = new List<MeasuringDO>();
            if (_stage.MeasureList != null)
            {
                foreach (var measure in _stage.MeasureList)
                {
                    // As with surcharges, `IsVisible` is unwrapped through `bool?`, so a null
                    // value would throw instead of being treated as false.
                    if (((bool?)measure.IsVisible).Value)
                    {
                        var m = new MeasuringDO(_geometryInfo, MeasureCanvas, MeasureSensitiveCanvas, EditCanvas,
                                                                   OverlayedInfoCanvas, ExtraInfoCanvas,
                                                                   measure, _stage, true);
                        MeasureDOList.Add(m);
                    }

                }
            }
        }

        /// <summary>
        /// Same pattern as `DrawMeasure`, applied to leaders: `LeaderDOList` is recreated and
        /// filled only with visible leaders, on the leader canvases.
        /// </summary>
        public void DrawLeader()
        {
            LeaderDOList = new List<LeaderDO>();
            if (_stage.LeaderList != null)
            {
                foreach (var leader in _stage.LeaderList)
                {
                    if (((bool?)leader.IsVisible).Value)
                    {
                        var l = new LeaderDO(_geometryInfo, LeaderCanvas, LeaderSensitiveCanvas, EditCanvas,
                                                                   OverlayedInfoCanvas, ExtraInfoCanvas,
                                                                   leader, _stage, true);
                        LeaderDOList.Add(l);
                    }

                }
            }
        }
    }
}
