/*
 * Shows and edits the slope stability analysis intervals of a stage on layered canvases. The
 * constructor turns the stage's property into a transfer object, builds paired view and edit
 * interval figures and four draggable handles, then attaches its own five canvases to the external
 * ones, which Destroy later detaches. Recalculate shows either the view layer or the edit layer,
 * depending on whether any view figure is selected. A handle drag runs StartDragInit, then
 * DragOver repeatedly, then Drop and DragAndDropFinished; all four share the current source object
 * and the X bounds fixed when the drag began.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// SlopeStabilityIntervalsConditionsDO에 대한 요약 설명입니다.
    /// </summary>
    public class SlopeStabilityIntervalsConditionsDO : Canvas, ISlopeConditionsDO
    {
        /// <summary>
        /// Source of the handle being dragged; SegmentHandle_StartDragInit sets it and the other
        /// three drag callbacks dereference it, so they rely on a drag having been initialised
        /// first.
        /// </summary>
        private SlopeStabilityIntervalSegmentSourceObject SlopeStabilityIntervalSegmentSourceObject;

        /// <summary> 로그 </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityIntervalsConditionsDO));
        /// <summary> 인터페이스 지오메트리 정보 </summary>
        private GeometryInfo GeometryInfo;
        /// <summary> 화면에 보여지는 Canvas </summary>
        private Canvas Canvas;
        /// <summary> 단계Stage </summary>
        private Stage Stage;
        /// <summary> SlopeStabilityAnalysisPropertyTO </summary>
        private SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;
        /// <summary> 경계조건(ViewFigures) </summary>
        private List<IBoundaryCondition> ViewBoundaryConditionFigures;
        /// <summary> 경계조건(EditFigures) </summary>
        private List<IBoundaryCondition> EditBoundaryConditionFigures;

        /// <summary> View Canvas </summary>
        private Canvas ViewCanvas;
        /// <summary> SensitiveCanvas </summary>
        private Canvas SensitiveCanvas;
        /// <summary> Edit Canvas </summary>
        private Canvas EditCanvas;
        /// <summary> 중첩된 정보 Canvas </summary>
        private Canvas OverlayedInfoCanvas;
        /// <summary> 추가 정보 Canvas </summary>
        private Canvas ExtraInfoCanvas;
        /// <summary> 외부 View Canvas </summary>
        private Canvas ExternalViewCanvas;
        /// <summary> 외부 Sensitive Canvas </summary>
        private Canvas ExternalSensitiveCanvas;
        /// <summary> 외부 Edit Canvas </summary>
        private Canvas ExternalEditCanvas;
        /// <summary> 외부 OverlayedInfo Canvas </summary>
        private Canvas ExternalOverlayedInfoCanvas;
        /// <summary> 외부 ExtraInfoCanvas </summary>
        private Canvas ExternalExtraInfoCanvas;

        /// <summary> 인터벌 핸들 객체 </summary>
        private List<SlopeStabilityIntervalHandle> SegmentHandleList;

        /// <summary>
        /// Allowed X range for the dragged handle, fixed at drag start from the neighbouring
        /// interval bound and the stage's XMin or XMax.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;

        /// <summary>
        /// Last pointer position after snapping and clamping, in physical coordinates; DragOver
        /// writes it back to the transfer object and the handle.
        /// </summary>
        private double EditNewX;
        private double EditNewZ;
        /// <summary>
        /// Both are set to the vertical centre of the stage, so the clamp in DragOver pins Z and
        /// handles move only horizontally, matching the SizeWE cursor.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;

        /// <summary>
        /// SlopeStabilityIntervalsConditionsDO 생성자
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="externalOverlayedInfoCanvas"></param>
        /// <param name="externalExtraInfoCanvas"></param>
        /// <param name="stage"></param>
        public SlopeStabilityIntervalsConditionsDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas,
            Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            // Canvas is the same object as the external view canvas; CreateEditHandler uses its
            // Parent as the drag area for every handle.
            Canvas = externalViewCanvas;
            Stage = stage;
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();
            ExternalViewCanvas = externalViewCanvas;
            ExternalSensitiveCanvas = externalSensitiveCanvas;
            ExternalEditCanvas = externalEditCanvas;
            ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            ViewBoundaryConditionFigures = new List<IBoundaryCondition>();
            EditBoundaryConditionFigures = new List<IBoundaryCondition>();

            // One transfer object is made here and passed to every figure and handle, so positions
            // written during a drag land in the object they all hold.
            SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty);

            // Figures must exist before the loops below call CheckSelected; the handles are then
            // built on the edit canvas.
            CreateFigures();
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO);

            // Own canvases are nested inside the external ones so Destroy can remove all of this
            // object's drawing by removing five children.
            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // CreateFigures adds only SlopeIntervalFigure instances, so these casts match every
            // entry; with an inactive or null property both lists are empty and nothing runs.
            foreach (var item in ViewBoundaryConditionFigures)
            {
                (item as SlopeIntervalFigure).CheckSelected();
            }

            foreach (var item in EditBoundaryConditionFigures)
            {
                (item as SlopeIntervalFigure).CheckSelected();
            }


        }


        /// <summary>
        /// 재계산
        /// </summary>
        public void Recalculate()
        {
            // First pass: sel becomes true if any view figure reports Selected. Example: with two
            // view figures where only the second is selected, sel ends true and the edit layer is
            // shown.
            bool sel = false;
            for (int i = 0; i < ViewBoundaryConditionFigures.Count; i++)
            {
                if ((ViewBoundaryConditionFigures[i] as SlopeIntervalFigure).Selected)
                {
                    sel = true;
                }
            }
            // Second pass applies the visibility choice once per figure; with empty lists it does
            // nothing and leaves both canvases' visibility unchanged.
            for (int i = 0; i < ViewBoundaryConditionFigures.Count; i++)
            {
                if (!sel)
                {
                    ViewCanvas.Visibility = Visibility.Visible;
                    EditCanvas.Visibility = Visibility.Collapsed;

                    if (ViewBoundaryConditionFigures != null)
                        ViewBoundaryConditionFigures[i].Recalculate();
                }
                else
                {
                    ViewCanvas.Visibility = Visibility.Collapsed;
                    EditCanvas.Visibility = Visibility.Visible;


                    // Edit figures are reached by the view list's index, which relies on
                    // CreateFigures adding view and edit figures in matching pairs.
                    if (EditBoundaryConditionFigures[i] != null)
                        EditBoundaryConditionFigures[i].Recalculate();

                    // All four handles are recalculated once per view figure, so with the two
                    // figures from CreateFigures each handle is recalculated twice per call.
                    if (SegmentHandleList != null)
                    {
                        foreach (SlopeStabilityIntervalHandle item in SegmentHandleList)
                        {
                            item.Recalculate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 파괴
        /// </summary>
        /// <param name="sensitiveCanvas"></param>
        /// <param name="editCanvas"></param>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            // Figures are destroyed first; then each own canvas is removed from the external
            // canvas the constructor added it to. The lists themselves are not cleared.
            foreach (IBoundaryCondition item in ViewBoundaryConditionFigures)
            {
                item.Destroy();
            }

            foreach (IBoundaryCondition item in EditBoundaryConditionFigures)
            {
                item.Destroy();
            }

            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        /// <summary>
        /// Figure 생성
        /// </summary>
        private void CreateFigures()
        {
            // Figures are built only when the stage has an active slope stability property;
            // otherwise both lists stay empty and Recalculate draws nothing.
            if (Stage.SlopeStabilityAnalysisProperty != null)
            {
                if (Stage.SlopeStabilityAnalysisProperty.Active == true)
                {

                    // Each list gets two figures that differ only in the last flag. View figures
                    // take SensitiveCanvas as their second canvas, while edit figures use
                    // EditCanvas for both.
                    SlopeIntervalFigure slopeInterval1ViewFigure = new SlopeIntervalFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage, true);
                    SlopeIntervalFigure slopeInterval2ViewFigure = new SlopeIntervalFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage, false);
                    ViewBoundaryConditionFigures.Add(slopeInterval1ViewFigure);
                    ViewBoundaryConditionFigures.Add(slopeInterval2ViewFigure);

                    SlopeIntervalFigure slopeInterval1EditFigure = new SlopeIntervalFigure(GeometryInfo, EditCanvas, EditCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage, true);
                    SlopeIntervalFigure slopeInterval2EditFigure = new SlopeIntervalFigure(GeometryInfo, EditCanvas, EditCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage, false);
                    EditBoundaryConditionFigures.Add(slopeInterval1EditFigure);
                    EditBoundaryConditionFigures.Add(slopeInterval2EditFigure);
                }
            }
        }

        #region 사면안정해석 간격 수정포인트 생성
        /// <summary>
        /// 수정포인트 생성
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="slopeStabilityAnalysisPropertyTO"></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            // The list is always created, so it is empty rather than null when no transfer object
            // exists.
            SegmentHandleList = new List<SlopeStabilityIntervalHandle>();

            PhysicalLength ZMax = Stage.Parent.ZMax;
            PhysicalLength ZMin = Stage.Parent.ZMin;
            // ZCenter is the midpoint of the stage's Z range, e.g. ZMin -20 and ZMax 5 give -20 +
            // 25/2 = -7.5; every handle sits at this height.
            PhysicalLength ZCenter = new PhysicalLength(ZMin.Value.Value + (ZMax.Value.Value - ZMin.Value.Value) / 2);

            if (slopeStabilityAnalysisPropertyTO != null)
            {
                // Handles are created in a fixed order: indices 0 to 3 are start left, end left,
                // start right and end right, and they are the PointIndex values the drag callbacks
                // switch on.
                Cursor cursor = Cursors.SizeWE;

                PointXZ StartPointLeft = new PointXZ(slopeStabilityAnalysisPropertyTO.XStartIntervalLeft, ZCenter);
                SlopeStabilityIntervalHandle SegmentHandleStartLeft = new SlopeStabilityIntervalHandle(geometryInfo, canvas, overlayedInfoCanvas, StartPointLeft, 10, 8, slopeStabilityAnalysisPropertyTO);
                SegmentHandleList.Add(SegmentHandleStartLeft);
                //경계조건(사면안정해석) 간격핸들 DragAndDrop
                DragAndDrop dragAndDropHandleStartLeft = new DragAndDrop();
                // The source object carries the index and handle into the callbacks; the handle's
                // Shape is what the user grabs, and the parent of the view canvas is the drop
                // area.
                dragAndDropHandleStartLeft.Init(new SlopeStabilityIntervalSegmentSourceObject(slopeStabilityAnalysisPropertyTO, 0, SegmentHandleStartLeft),
                    SegmentHandleStartLeft.Shape, Canvas.Parent as System.Windows.Controls.Canvas, SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);

                PointXZ EndPointLeft = new PointXZ(slopeStabilityAnalysisPropertyTO.XEndIntervalLeft, ZCenter);
                SlopeStabilityIntervalHandle SegmentHandleEndLeft = new SlopeStabilityIntervalHandle(geometryInfo, canvas, overlayedInfoCanvas, EndPointLeft, 10, 8, slopeStabilityAnalysisPropertyTO);
                SegmentHandleList.Add(SegmentHandleEndLeft);
                //경계조건(사면안정해석) 간격핸들 DragAndDrop
                DragAndDrop dragAndDropHandleEndLeft = new DragAndDrop();
                dragAndDropHandleEndLeft.Init(new SlopeStabilityIntervalSegmentSourceObject(slopeStabilityAnalysisPropertyTO, 1, SegmentHandleEndLeft),
                    SegmentHandleEndLeft.Shape, Canvas.Parent as System.Windows.Controls.Canvas, SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);

                PointXZ StartPointRight = new PointXZ(slopeStabilityAnalysisPropertyTO.XStartIntervalRight, ZCenter);
                SlopeStabilityIntervalHandle SegmentHandleStartRight = new SlopeStabilityIntervalHandle(geometryInfo, canvas, overlayedInfoCanvas, StartPointRight, 10, 8, slopeStabilityAnalysisPropertyTO);
                SegmentHandleList.Add(SegmentHandleStartRight);
                //경계조건(사면안정해석) 간격핸들 DragAndDrop
                DragAndDrop dragAndDropHandleStartRight = new DragAndDrop();
                dragAndDropHandleStartRight.Init(new SlopeStabilityIntervalSegmentSourceObject(slopeStabilityAnalysisPropertyTO, 2, SegmentHandleStartRight),
                    SegmentHandleStartRight.Shape, Canvas.Parent as System.Windows.Controls.Canvas, SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);

                PointXZ EndPointRight = new PointXZ(slopeStabilityAnalysisPropertyTO.XEndIntervalRight, ZCenter);
                SlopeStabilityIntervalHandle SegmentHandleEndRight = new SlopeStabilityIntervalHandle(geometryInfo, canvas, overlayedInfoCanvas, EndPointRight, 10, 8, slopeStabilityAnalysisPropertyTO);
                SegmentHandleList.Add(SegmentHandleEndRight);
                //경계조건(사면안정해석) 간격핸들 DragAndDrop
                DragAndDrop dragAndDropHandleEndRight = new DragAndDrop();
                dragAndDropHandleEndRight.Init(new SlopeStabilityIntervalSegmentSourceObject(slopeStabilityAnalysisPropertyTO, 3, SegmentHandleEndRight),
                    SegmentHandleEndRight.Shape, Canvas.Parent as System.Windows.Controls.Canvas, SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);
            }

        }


        /// <summary>
        /// 경계조건(사면안정해석) 핸들 드래그앤 드롭 시작
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            SlopeStabilityIntervalSegmentSourceObject = dragSourceObject as SlopeStabilityIntervalSegmentSourceObject;


            PhysicalLength XMax = Stage.Parent.XMax;
            PhysicalLength XMin = Stage.Parent.XMin;
            PhysicalLength ZMax = Stage.Parent.ZMax;
            PhysicalLength ZMin = Stage.Parent.ZMin;

            PhysicalLength ZCenter = new PhysicalLength(ZMin.Value.Value + (ZMax.Value.Value - ZMin.Value.Value) / 2);

            // Bounds keep each start before its end: index 0 may move from XMin up to the current
            // left end, and index 1 from the current left start up to XMax; indices 2 and 3 do the
            // same with the right interval. Any other index leaves the previous bounds in place.
            switch (SlopeStabilityIntervalSegmentSourceObject.PointIndex)
            {
                case 0:
                    EditMinX = XMin.Value.Value;
                    EditMaxX = SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XEndIntervalLeft.Value.Value;
                    break;
                case 1:
                    EditMinX = SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value.Value;
                    EditMaxX = XMax.Value.Value;
                    break;
                case 2:
                    EditMinX = XMin.Value.Value;
                    EditMaxX = SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XEndIntervalRight.Value.Value;
                    break;
                case 3:
                    EditMinX = SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value.Value;
                    EditMaxX = XMax.Value.Value;
                    break;

            }

            EditMinZ = ZCenter.Value.Value;
            EditMaxZ = ZCenter.Value.Value;

            // The handle switches to its drag appearance until DragAndDropFinished restores the
            // normal one.
            SlopeStabilityIntervalSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// 경계조건(사면안정해석) 핸들 드래그앤 드롭 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // The pointer is read relative to EditCanvas, where the handles are drawn, then
            // converted to physical X and Z.
            double x = e.GetPosition(EditCanvas).X;
            double y = e.GetPosition(EditCanvas).Y;

            double newx = GeometryInfo.XStoXP(x);
            double newz = GeometryInfo.YStoZP(y);

            // ALT키로 조정
            if (Keyboard.Modifiers != ModifierKeys.Alt)
            {
                // Snapping applies unless the modifier state is exactly Alt; holding Alt together
                // with another modifier still snaps.
                newx = GeometryInfo.SnapX(newx);
                newz = GeometryInfo.SnapZ(newz);
            }

            EditNewX = newx;
            EditNewZ = newz;

            // Clamp to the bounds from drag start. Example for index 1 with left start 2 and XMax
            // 30: a pointer at 35 gives 30, at 1 gives 2, and at 12 stays 12.
            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }

            // Because EditMinZ equals EditMaxZ, Z always ends at the centre height whatever the
            // pointer's Y.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // The clamped X goes into the interval bound that matches the handle's index, then the
            // handle centre is moved, so both agree before Recalculate redraws.
            switch (SlopeStabilityIntervalSegmentSourceObject.PointIndex)
            {
                case 0:
                    SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XStartIntervalLeft.Value= EditNewX;
                    break;
                case 1:
                    SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XEndIntervalLeft.Value= EditNewX;
                    break;
                case 2:
                    SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XStartIntervalRight.Value= EditNewX;
                    break;
                case 3:
                    SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO.XEndIntervalRight.Value= EditNewX;
                    break;
            }
            SlopeStabilityIntervalSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            SlopeStabilityIntervalSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;


            // Recalculating on every move makes the interval and its handles follow the pointer
            // while dragging.
            Recalculate();

            return true;
        }

        /// <summary>
        /// 경계조건(사면안정해석) 핸들 드래그앤 드랍 끝
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {

            // The edited transfer object, already holding the final clamped X, is registered with
            // the command manager as a modify action.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityIntervalSegmentSourceObject.SlopeStabilityAnalysisPropertyTO));

            return true;
        }

        /// <summary>
        /// 경계조건(사면안정해석) 핸들 드래그앤 드랍 처리
        /// </summary>
        /// <returns></returns>
        public bool SegmentHandle_DragAndDropFinished()
        {
            //핸들을 정상 상태로 만들기
            SlopeStabilityIntervalSegmentSourceObject.Handle.SetNormalBrush();

            // Recalculating after the brush reset redraws the handle in its normal appearance at
            // its final position.
            Recalculate();

            return true;
        }

        #endregion
    }
}
