/*
 * Draws one leader, a line from a leading point to a tail point, and lets the user move either end
 * by dragging. The constructor copies the model leader into a LeaderTO that both figures and both
 * handles share, so a change to the transfer object shows everywhere. Recalculate shows the view
 * layers when the leader is not selected, and the edit layer with its handles when it is. A drag
 * runs StartDragInit, then DragOver repeatedly, then Drop only if the drag completes, then
 * DragAndDropFinished; these steps share LeaderPointSourceObject and the saved start coordinates.
 * DragOver moves the point live; Drop records the change as a command.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlus.Drawing.Util;
using System.Windows;
using System.Windows.Input;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Command;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class LeaderDO : Canvas
    {
        readonly GeometryInfo GeometryInfo;

        readonly Canvas Canvas;
        readonly Leader Leader;
        public Stage Stage;
        readonly LeaderTO LeaderTO;
        readonly LeaderFigure ViewMeasureFigure;
        readonly LeaderFigure EditMeasureFigure;
        readonly Canvas ViewCanvas;
        readonly Canvas SensitiveCanvas;
        readonly Canvas EditCanvas;
        readonly Canvas OverlayedInfoCanvas;
        List<LeaderPointHandle> PointHandleList;

        LeaderPointSourceObject LeaderPointSourceObject;
        List<PointXZ> SignificantPoints = new List<PointXZ>();

        double EditNewX;
        double EditMinX;
        double EditMaxX;
        double EditNewZ;
        double EditMinZ;
        double EditMaxZ;
        double DragStartX;
        double DragStartZ;
        bool DragDropped;

        public LeaderDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Leader leader, Stage stage, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Leader = leader;
            Stage = stage;
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            LeaderTO = LeaderTO.CreateTO(Leader);
            // The view figure draws on ViewCanvas and uses SensitiveCanvas as its hit area, while
            // the edit figure uses EditCanvas for both.
            ViewMeasureFigure = new LeaderFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, LeaderTO, Stage, active);
            EditMeasureFigure = new LeaderFigure(GeometryInfo, EditCanvas, EditCanvas, this, LeaderTO, Stage, active);
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, LeaderTO);
            // ViewCanvas is added to the extra-info layer, not to the view canvas passed in. That
            // view canvas is only kept so that its parent can serve as the drag surface.
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ViewCanvas);
            ViewMeasureFigure.CheckSelected();
            EditMeasureFigure.CheckSelected();
        }

        void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, LeaderTO leaderTO)
        {
            PointHandleList = new List<LeaderPointHandle>();
            // If the transfer object or either point is null, no handles are built and
            // PointHandleList stays empty.
            if (leaderTO != null && leaderTO.LeadingPoint != null && leaderTO.TailPoint != null)
            {
                Cursor cursor = Cursors.Cross;
                int i = 0;
                // The loop index gives 0 for the leading point and 1 for the tail. StartDragInit
                // and MoveDraggedPoint test PointIndex == 0 against this order.
                foreach (var point in new List<PointXZ>() { leaderTO.LeadingPoint, leaderTO.TailPoint })
                {
                    LeaderPointHandle leaderPointHandle = new LeaderPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, point, LeaderTO);
                    PointHandleList.Add(leaderPointHandle);

                    var dragAndDrop = new DragAndDrop();
                    dragAndDrop.Init(new LeaderPointSourceObject(LeaderTO, i, leaderPointHandle), leaderPointHandle.Shape, this.Canvas.Parent as Canvas,
                        PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop, PointHandle_DragAndDropFinished, cursor);
                    i++;
                }
            }
        }

        public void Recalculate()
        {
            // Selection decides which layers are visible. A selected leader hides the view and
            // sensitive canvases, shows EditCanvas, and refreshes every handle.
            if (!ViewMeasureFigure.Selected)
            {
                ViewMeasureFigure.Selected = false;
                EditMeasureFigure.Selected = false;
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                ViewMeasureFigure?.Recalculate();
            }
            else
            {
                ViewMeasureFigure.Selected = true;
                EditMeasureFigure.Selected = true;
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                EditMeasureFigure?.Recalculate();
                if (PointHandleList != null)
                {
                    foreach (LeaderPointHandle point in PointHandleList)
                    {
                        point.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// The view canvases are removed from the canvases the caller passes in. The edit and
        /// overlay canvases are removed from whatever Panel currently holds them.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            if (ViewMeasureFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                extraInfoCanvas.Children.Remove(ViewCanvas);
                ViewMeasureFigure.Destroy();
            }
            if (EditMeasureFigure != null)
            {
                EditMeasureFigure.Destroy();
            }
            (EditCanvas.Parent as Panel)?.Children.Remove(EditCanvas);
            (OverlayedInfoCanvas.Parent as Panel)?.Children.Remove(OverlayedInfoCanvas);
        }

        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            LeaderPointSourceObject = dragSourceObject as LeaderPointSourceObject;
            // The starting coordinates are saved so that DragAndDropFinished can put the point
            // back if the drag never drops.
            PointXZ startPoint = LeaderPointSourceObject.PointIndex == 0 ? LeaderPointSourceObject.LeaderTO.LeadingPoint : LeaderPointSourceObject.LeaderTO.TailPoint;
            DragStartX = (double)startPoint.X;
            DragStartZ = (double)startPoint.Z;
            DragDropped = false;
            // Significant points are fetched once per drag and reused by every DragOver for Shift
            // snapping.
            SignificantPoints = ServiceLocator.MainModelService.GetSignificantPoints(Stage);
            // The limits are reset to the full double range, so the clamp in DragOver leaves the
            // coordinates unchanged.
            EditNewX = double.MinValue;
            EditMinX = double.MinValue;
            EditMaxX = double.MaxValue;
            EditNewZ = double.MinValue;
            EditMinZ = double.MinValue;
            EditMaxZ = double.MaxValue;
            LeaderPointSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            // The mouse position is taken relative to EditCanvas and converted to model
            // coordinates through GeometryInfo.
            double mouseX = e.GetPosition(EditCanvas).X;
            double mouseY = e.GetPosition(EditCanvas).Y;
            double newX = GeometryInfo.XStoXP(mouseX);
            double newZ = GeometryInfo.YStoZP(mouseY);

            // The modifiers are compared for exact equality. Alt alone skips snapping, and Shift
            // alone snaps to the nearest significant point. Any other state snaps each axis
            // separately through SnapX and SnapZ; Shift+Ctrl, for example, falls through to this
            // grid snap.
            if (Keyboard.Modifiers != ModifierKeys.Alt)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    PointXZ point = GeometryInfo.SnapPointToList(new PointXZ(newX, newZ), SignificantPoints);
                    // When SnapPointToList returns null, the unsnapped mouse coordinates are kept.
                    if (point != null)
                    {
                        newX = (double)point.X;
                        newZ = (double)point.Z;
                    }
                }
                else
                {
                    newX = GeometryInfo.SnapX(newX);
                    newZ = GeometryInfo.SnapZ(newZ);
                }
            }
            EditNewX = newX;
            EditNewZ = newZ;

            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            else if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }

            // The transfer object is updated live during the drag, and Recalculate redraws the
            // leader and its handles from it.
            MoveDraggedPoint(EditNewX, EditNewZ);

            Recalculate();
            return true;
        }

        private void MoveDraggedPoint(double x, double z)
        {
            // Index 0 writes the leading point and any other index writes the tail. The handle
            // centre is also set so the handle follows the mouse.
            if (LeaderPointSourceObject.PointIndex == 0)
            {
                LeaderPointSourceObject.LeaderTO.LeadingPoint.X.Value = x;
                LeaderPointSourceObject.LeaderTO.LeadingPoint.Z.Value = z;
            }
            else
            {
                LeaderPointSourceObject.LeaderTO.TailPoint.X.Value = x;
                LeaderPointSourceObject.LeaderTO.TailPoint.Z.Value = z;
            }
            LeaderPointSourceObject.Handle.CenterP.X.Value = x;
            LeaderPointSourceObject.Handle.CenterP.Z.Value = z;
        }

        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            DragDropped = true;
            // By this point the transfer object already holds the dropped coordinates, so the
            // action receives the final position. DragDropped stops DragAndDropFinished from
            // reverting the move.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyLeaderAction(LeaderPointSourceObject.LeaderTO));
            return true;
        }

        public bool PointHandle_DragAndDropFinished()
        {
            LeaderPointSourceObject.Handle.SetNormalBrush();
            // Without a drop, the point is restored to where the drag started, so the preview
            // position does not stay in the shared transfer object.
            if (!DragDropped)
            {
                MoveDraggedPoint(DragStartX, DragStartZ);
            }
            Recalculate();
            return true;
        }
    }
}
