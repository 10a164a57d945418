/*
 * Mouse handlers for the stage drawing canvas. Middle-button drag pans the view and the wheel
 * zooms around the cursor; both change the origin offsets in _geometryInfo and then call
 * Recalculate. Left click, move and double click are routed by
 * ServiceLocator.ApplicationService.State to the click, preview and commit routine of the active
 * drawing tool. MouseDown stores the pan start point and origin that MouseMove reads during the
 * drag. The preview routines lazily create a 6-unit "flying" circle at the cursor and stretch a
 * rubber-band segment from the last clicked point to it.
 */
using Clipper2Lib;
using GuiLabs.Undo;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ParatiePlus.Service.Core.Impl;
using static System.Net.Mime.MediaTypeNames;
using Point = System.Windows.Point;
using DesignSection = ParatiePlusModel.Model.ModelObject.DesignSection;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;
using System.Windows.Input;
using System.Windows.Controls;
using QuaveVia.PeldeRo_Utility;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Handles only single presses. The middle button starts a pan; the left button passes the
        /// model point under the cursor to the click handler of the current drawing state.
        /// </summary>
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The second press of a double click has ClickCount 2 and is skipped here, so it adds
            // no extra point; MouseDoubleClick handles the commit instead.
            if (e.ClickCount == 1)
            {
                //Questo è l'evento per il MOUSE DOWN col tasto centrale
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    // The cursor position and the current origin are saved together, because
                    // MouseMove computes the pan as an offset from this pair rather than adding up
                    // incremental deltas.
                    MiddleButtonPointStart = e.GetPosition(MainCanvas);
                    MiddleButtonPOXS = _geometryInfo.POXS;
                    MiddleButtonPOZS = _geometryInfo.POZS;
                    return;
                }

                //Questo è l'evento per il MOUSE DOWN col tasto sinistro
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Each state is tested in its own if rather than an else-if chain, and every
                    // branch follows the same pattern: canvas point, then XZ point through
                    // _geometryInfo, then the tool's click handler.
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForCustomLayer(pointXZ);
                    }

                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LENS)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForLens(pointXZ);
                    }

                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForCustomWater(pointXZ);
                    }

                    if (ServiceLocator.ApplicationService.State == StateEnum.PICK_PRESSURE_INSPECTOR)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForPressureInspector(pointXZ);
                    }

                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForCustomSlopeSurface(pointXZ);
                    }

                    // The general, horizontal and vertical measure states share one click handler.
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForMeasure(pointXZ);
                    }

                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LEADER)
                    {
                        var pointS = GetPointS(e, false);
                        var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                        ClickForLeader(pointXZ);
                    }
                }
            }
        }

        /// <summary>
        /// While the middle button is held, only the pan runs. Otherwise the active tool's preview
        /// follows the cursor, and the wall interaction refresh runs afterwards.
        /// </summary>
        public void MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                // The origin is set to the origin saved at MouseDown plus the cursor's total
                // displacement. For example, a start of (100,50), a current position of (130,40)
                // and a saved POXS of 500 give POXS 530, and POZS becomes the saved value minus
                // 10.
                _geometryInfo.POXS = MiddleButtonPOXS + ((e.GetPosition(MainCanvas) - MiddleButtonPointStart)).X;
                _geometryInfo.POZS = MiddleButtonPOZS + ((e.GetPosition(MainCanvas) - MiddleButtonPointStart)).Y;
                Recalculate();
                // The early return skips the tool previews and RefreshWallInteractionDuringDrag
                // while panning.
                return;
            }
            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                // Once the layer has at least one clicked point, X is clamped so the preview never
                // moves left of the last clicked point, which keeps the polyline advancing left to
                // right. For example, a last X of 12.0 and a cursor X of 10.5 give a preview X of
                // 12.0.
                if (ClickedPointsForCustomLayer != null && ClickedPointsForCustomLayer.Count > 0)
                {
                    if (pointXZ.X.Value.Value < ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1].X.Value.Value)
                    {
                        pointXZ.X.Value = ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1].X.Value.Value;
                    }
                }
                MoveFlyingPointForCustomLayer(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LENS)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);

                MoveFlyingPointForLens(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                MoveFlyingPointForCustomWater(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.PICK_PRESSURE_INSPECTOR)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                MoveFlyingPointForPressureInspector(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                MoveFlyingPointForCustomSlopeSurface(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                MoveFlyingPointForMeasure(pointXZ);
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LEADER)
            {
                var pointS = GetPointS(e, true);
                var pointXZ = _geometryInfo.PointStoPointXZP(pointS);
                MoveFlyingPointForLeader(pointXZ);
            }

            // Runs on every non-pan move, whatever the drawing state.
            RefreshWallInteractionDuringDrag();
        }


        /// <summary>
        /// Each branch computes a canvas point and then ignores it. The wall interaction redraw is
        /// scheduled on every button release, whatever the state.
        /// </summary>
        public void MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER)
            {
                var pointS = GetPointS(e, true);
            }
            else if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE)
            {
                var pointS = GetPointS(e, true);
            }

            ScheduleWallInteractionRedraw();
        }

        /// <summary>
        /// Zooms while keeping the model point under the cursor fixed on screen. The model
        /// coordinates under the cursor are read before and after the zoom, and the origin is
        /// shifted by the difference between their screen positions.
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var poxP = _geometryInfo.XStoXP(e.GetPosition(MainCanvas).X);
            var pozP = _geometryInfo.YStoZP(e.GetPosition(MainCanvas).Y);

            // A Delta of zero changes neither the zoom nor the origin, because both reads below
            // return the same model point.
            if (e.Delta > 0)
            {
                _geometryInfo.ZoomIn();
            }
            else if (e.Delta < 0)
            {
                _geometryInfo.ZoomOut();
            }
            var poxPNew = _geometryInfo.XStoXP(e.GetPosition(MainCanvas).X);
            var pozPNew = _geometryInfo.YStoZP(e.GetPosition(MainCanvas).Y);

            // XPtoXS(poxP) is where the old model point falls at the new zoom, and XPtoXS(poxPNew)
            // is the cursor's screen X. For example, 260 and 200 shift POXS by -60, which brings
            // the old point back under the cursor. The Z axis is handled the same way.
            _geometryInfo.POXS = _geometryInfo.POXS - _geometryInfo.XPtoXS(poxP) + _geometryInfo.XPtoXS(poxPNew);
            _geometryInfo.POZS = _geometryInfo.POZS - _geometryInfo.ZPtoYS(pozP) + _geometryInfo.ZPtoYS(pozPNew);
            Recalculate();
        }

        /// <summary>
        /// A double click commits the polyline being drawn for the soil layer, lens, water line and
        /// slope surface tools. The measure, leader and pressure inspector states have no commit
        /// here.
        /// </summary>
        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER)
            {
                CommitWithEnterKeyOrDClickCustomLayer();
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LENS)
            {
                CommitWithEnterKeyOrDClickLens();
            }

            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE)
            {
                CommitWithEnterKeyOrDClickCustomWater();
            }
            if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE)
            {
                CommitWithEnterKeyOrDClickCustomSlopeSurface();
            }
        }


        /// <summary>
        /// Updates the lens preview. The cursor point is first moved off any enabled wall axis. The
        /// rubber band runs from the last clicked point, and the closing segment runs from the
        /// first clicked point. The whole preview is coloured black or red according to the
        /// validity flags.
        /// </summary>
        private void MoveFlyingPointForLens(PointXZ pointXZ)
        {
            pointXZ = GetPointAdjustmentIfOnWallAxis(pointXZ);

            if (FlyingPointForLens == null)
            {
                // The circle is created on first use and then repositioned on each move.
                FlyingPointForLens = new CircleFigureSimple(_geometryInfo, DrawCanvas, pointXZ, 6, true);
            }
            FlyingPointForLens.CenterP = pointXZ;
            FlyingPointForLens.Recalculate();

            // The segment objects are used without a null check once points exist, so they must
            // already have been created by the lens click path.
            if (ClickedPointsForLens.Count > 0)
            {
                ActualSegmentForLens.StartPointXZ = ClickedPointsForLens[ClickedPointsForLens.Count - 1];
                ActualSegmentForLens.EndPointXZ = pointXZ;
                ActualSegmentForLens.Recalculate();
            }

            // The closing segment is shown only from two clicked points onward, because with one
            // point it would overlap the rubber band.
            if (ClickedPointsForLens.Count >= 2)
            {
                ClosingSegmentForLens.StartPointXZ = ClickedPointsForLens[0];
                ClosingSegmentForLens.EndPointXZ = pointXZ;
                ClosingSegmentForLens.Recalculate();
            }
            // Validity is checked from three points onward, and only when TopLineForLens has been
            // built. Until then the segment colours are left as they are.
            if (ClickedPointsForLens.Count >= 3)
            {
                if (TopLineForLens != null)
                {
                    // Sets IsPointAccettable and IsLensCommittable, which the next line reads.
                    // Both must be true for the black colouring; otherwise the top line and both
                    // preview segments turn red.
                    IsPointAccettableForLens(pointXZ, TopLineForLens);

                    if (IsLensCommittable && IsPointAccettable)
                    {
                        foreach (LineFigureSimple pr in TopLineForLens)
                        {
                            pr.SetColor(Colors.Black);
                        }
                        ActualSegmentForLens.SetColor(Colors.Black);
                        ClosingSegmentForLens.SetColor(Colors.Black);
                    }
                    else
                    {

                        foreach (LineFigureSimple pr in TopLineForLens)
                        {
                            pr.SetColor(Colors.Red);
                        }
                        ActualSegmentForLens.SetColor(Colors.Red);
                        ClosingSegmentForLens.SetColor(Colors.Red);
                    }
                }
            }

            RecalculateLens();
        }

        /// <summary>
        /// Pushes a point off a wall axis to exactly one tolerance away on the side it lies on. The
        /// tolerance is 0.01 in M_KN_S_K units, converted to the project's units. With a wall at
        /// X=5.00 and a tolerance of 0.01: 4.995 and 5.000 become 4.99, and 5.004 becomes 5.01. A
        /// point is never left on the axis itself.
        /// </summary>
        private PointXZ GetPointAdjustmentIfOnWallAxis(PointXZ pointXZ)
        {
            //Utilizzo un offset di 1 cm per individuare che il punto cliccato possa essere un punto da spostare dall'asse del muro
            var toleranceOnWallAxisForPointerAdjustment = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);

            // The design section is assumed to be non-null; only each wall reference is
            // null-checked, together with its IsEnabled flag.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool isLeftEnabled = designSection.WallLeft != null && designSection.WallLeft.IsEnabled == true;
            bool isRightEnabled = designSection.WallRight != null && designSection.WallRight.IsEnabled == true;

            // Caso 1: Muro sinistro abilitato e punto entro la tolleranza a sinistra dell'asse: traslazione verso sinistra.
            if (isLeftEnabled)
            {
                // The range is half-open, (axis - tol, axis], so a point exactly on the axis goes
                // to the left side. The left wall is checked before the right one, and the first
                // match returns.
                if (pointXZ.X.Value.Value > designSection.WallLeft.X.Value.Value - toleranceOnWallAxisForPointerAdjustment.Value.Value && pointXZ.X.Value.Value <= designSection.WallLeft.X.Value.Value)
                {
                    pointXZ.X.Value = designSection.WallLeft.X.Value.Value - toleranceOnWallAxisForPointerAdjustment.Value.Value;
                    return pointXZ;
                }

                // Caso 2: Muro sinistro abilitato e punto entro la tolleranza a destra dell'asse: traslazione verso destra.
                if (pointXZ.X.Value.Value > designSection.WallLeft.X.Value.Value && pointXZ.X.Value.Value <= designSection.WallLeft.X.Value.Value + toleranceOnWallAxisForPointerAdjustment.Value.Value)
                {
                    // The range (axis, axis + tol] moves the point to the right side of the axis.
                    pointXZ.X.Value = designSection.WallLeft.X.Value.Value + toleranceOnWallAxisForPointerAdjustment.Value.Value;
                    return pointXZ;
                }
            }

            // Caso 3: Muro destro abilitato e punto entro la tolleranza a sinistra dell'asse: traslazione verso sinistra.
            if (isRightEnabled)
            {
                // The right wall gets the same two half-open tests as the left wall, but only when
                // the point was not already moved by the left wall.
                if (pointXZ.X.Value.Value > designSection.WallRight.X.Value.Value - toleranceOnWallAxisForPointerAdjustment.Value.Value && pointXZ.X.Value.Value <= designSection.WallRight.X.Value.Value)
                {
                    pointXZ.X.Value = designSection.WallRight.X.Value.Value - toleranceOnWallAxisForPointerAdjustment.Value.Value;
                    return pointXZ;
                }

                // Caso 4: Muro destro abilitato e punto entro la tolleranza a destra dell'asse: traslazione verso destra.
                if (pointXZ.X.Value.Value > designSection.WallRight.X.Value.Value && pointXZ.X.Value.Value <= designSection.WallRight.X.Value.Value + toleranceOnWallAxisForPointerAdjustment.Value.Value)
                {
                    pointXZ.X.Value = designSection.WallRight.X.Value.Value + toleranceOnWallAxisForPointerAdjustment.Value.Value;
                    return pointXZ;
                }
            }
            // Points outside every tolerance band, or with no enabled wall, come back unchanged.
            return pointXZ;
        }

        /// <summary>
        /// Checks the current lens preview against the segment list and writes the results to
        /// IsPointAccettable and IsLensCommittable. If the list is null, neither property changes
        /// and the previous values stay. If the list is empty, both loops are skipped and both
        /// properties become true.
        /// </summary>
        private void IsPointAccettableForLens(PointXZ p, List<LineFigureSimple> segmentList)
        {
            if (segmentList != null)
            {
                bool isPointAccettable = true;
                bool isLensCommittable = true;
                // The rubber band is tested against every segment except the last one. Any hit
                // rejects the cursor point and also blocks the commit.
                for (int i = 0; i < segmentList.Count - 1; i++)
                {
                    var intersection = GeometryUtil.IntersectTwoSegments(ActualSegmentForLens.StartPointXZ, ActualSegmentForLens.EndPointXZ,
                        segmentList[i].StartPointXZ, segmentList[i].EndPointXZ);

                    if (intersection != null)
                    {
                        isPointAccettable = false;
                        isLensCommittable = false;
                        break;
                    }

                }
                //verifico che il segmento di chiusura della lente non intersechi i segmenti, escluso il primo
                if (isLensCommittable)
                {
                    // The closing segment is tested only if the rubber band passed, and index 0 is
                    // skipped. A hit here blocks the commit but leaves the point acceptable, so a
                    // point can be accepted while the lens still cannot close.
                    for (int i = 1; i < segmentList.Count; i++)
                    {
                        var intersection = GeometryUtil.IntersectTwoSegments(ClosingSegmentForLens.StartPointXZ, ClosingSegmentForLens.EndPointXZ,
                            segmentList[i].StartPointXZ, segmentList[i].EndPointXZ);

                        if (intersection != null)
                        {

                            isLensCommittable = false;
                            break;
                        }

                    }
                }

                if (isLensCommittable)
                {
                    IsLensCommittable = true;
                }
                else
                {
                    IsLensCommittable = false;
                }

                if (isPointAccettable)
                {
                    IsPointAccettable = true;
                }
                else
                {
                    IsPointAccettable = false;
                }

            }
        }




        /// <summary>
        /// Updates the soil layer preview: moves or creates the cursor circle, stretches the rubber
        /// band, then redraws the layer through RecalculateCustomLayer.
        /// </summary>
        private void MoveFlyingPointForCustomLayer(PointXZ pointXZ)
        {
            if (FlyingPointForCustomLayer == null)
            {
                FlyingPointForCustomLayer = new CircleFigureSimple(_geometryInfo, DrawCanvas, pointXZ, 6, true);
            }

            FlyingPointForCustomLayer.CenterP = pointXZ;
            FlyingPointForCustomLayer.Recalculate();

            // Before the first click, the rubber band starts at the section's left limit XMin at
            // the cursor's own Z, so it shows a horizontal line from the left edge. For example,
            // with XMin -20 and the cursor at (3,-4), it runs from (-20,-4) to (3,-4).
            if (ClickedPointsForCustomLayer.Count == 0)
            {
                ActualSegmentForCustomLayer.StartPointXZ = new PointXZ(_stage.Parent.XMin.Value.Value, pointXZ.Z.Value.Value);
            }
            else
            {
                ActualSegmentForCustomLayer.StartPointXZ = ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1];
            }
            ActualSegmentForCustomLayer.EndPointXZ = pointXZ;
            ActualSegmentForCustomLayer.Recalculate();
            RecalculateCustomLayer();

        }

        /// <summary>
        /// The water line preview follows the same pattern as the soil layer preview. Before the
        /// first click it also starts at XMin at the cursor's Z, but it has no left-of-last-point
        /// clamp in MouseMove.
        /// </summary>
        private void MoveFlyingPointForCustomWater(PointXZ pointXZ)
        {
            if (FlyingPointForCustomWater == null)
            {
                FlyingPointForCustomWater = new CircleFigureSimple(_geometryInfo, DrawCanvas, pointXZ, 6, true);
            }
            FlyingPointForCustomWater.CenterP = pointXZ;
            FlyingPointForCustomWater.Recalculate();

            if (ClickedPointsForCustomWater.Count == 0)
            {
                ActualSegmentForCustomWater.StartPointXZ = new PointXZ(_stage.Parent.XMin.Value.Value, pointXZ.Z.Value.Value);
            }
            else
            {
                ActualSegmentForCustomWater.StartPointXZ = ClickedPointsForCustomWater[ClickedPointsForCustomWater.Count - 1];
            }
            ActualSegmentForCustomWater.EndPointXZ = pointXZ;
            ActualSegmentForCustomWater.Recalculate();
            RecalculateCustomWater();
        }

        /// <summary>
        /// The pressure inspector preview only moves the marker circle; it has no segments and no
        /// recalculation.
        /// </summary>
        private void MoveFlyingPointForPressureInspector(PointXZ pointXZ)
        {
            if (FlyingPointForPressureInspector == null)
            {
                FlyingPointForPressureInspector = new CircleFigureSimple(_geometryInfo, DrawCanvas, pointXZ, 6, true);
            }
            FlyingPointForPressureInspector.CenterP = pointXZ;
            FlyingPointForPressureInspector.Recalculate();
        }

        /// <summary>
        /// Updates the slope surface preview with Z limited by the stage top line at the cursor's
        /// X. Before the first click, the marker sits on the top line so the surface starts there.
        /// </summary>
        private void MoveFlyingPointForCustomSlopeSurface(PointXZ pointXZ)
        {
            if (FlyingPointForCustomSlopeSurface == null)
            {
                FlyingPointForCustomSlopeSurface = new CircleFigureSimple(_geometryInfo, DrawCanvas, pointXZ, 6, true);
            }

            var ztopline = PeldeRo_Utility.GetZOnTopLineByX(this._stage.TopLine, pointXZ.X.Value.Value);
            // Z is clamped so it is never higher than the top line value at the cursor's X. With
            // ztopline 2.0, a cursor Z of 3.5 becomes 2.0, while -1 is kept.
            if (pointXZ.Z.Value.Value > ztopline)
            {
                pointXZ.Z.Value = ztopline;
            }


            // With no clicked points, the marker is drawn at (X, ztopline) and the rubber band
            // runs from there to the clamped cursor point. With ztopline 2.0 and a cursor at Z -1,
            // this gives a vertical segment from 2.0 down to -1.
            if (ClickedPointsForCustomSlopeSurface.Count == 0)
            {
                ActualSegmentForCustomSlopeSurface.StartPointXZ = new PointXZ(pointXZ.X.Value.Value, ztopline);
                FlyingPointForCustomSlopeSurface.CenterP = new PointXZ(pointXZ.X.Value.Value, ztopline);
                FlyingPointForCustomSlopeSurface.Recalculate();
            }
            else
            {
                // After the first click, the rubber band starts at the last clicked point and the
                // marker follows the clamped cursor point.
                ActualSegmentForCustomSlopeSurface.StartPointXZ = ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 1];
                FlyingPointForCustomSlopeSurface.CenterP = pointXZ;
                FlyingPointForCustomSlopeSurface.Recalculate();
            }
            ActualSegmentForCustomSlopeSurface.EndPointXZ = pointXZ;
            ActualSegmentForCustomSlopeSurface.Recalculate();
            RecalculateCustomSlopeSurface();
        }
    }
}
