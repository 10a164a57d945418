/*
 * Drag-and-drop callbacks for the three handles that reshape and move a rectangular viewport in
 * model X/Z coordinates. For each drag, StartDragInit stores the dragged source object and sets
 * the clamp bounds. DragOver converts the pointer position to model coordinates, snaps and clamps
 * it, writes the result into the viewport and the handles, and redraws. Drop registers a command
 * with a transfer object built from the edited viewport. DragAndDropFinished restores the handle
 * brush and redraws. DragOver, Drop and DragAndDropFinished all read the source object that
 * StartDragInit stored.
 */
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public partial class PipingInspectorDO : Canvas
    {
        /// <summary>
        /// Last clamped pointer position in model coordinates, written by each DragOver call.
        /// </summary>
        double EditNewX;
        double EditNewZ;
        /// <summary>
        /// Clamp bounds set at drag start. double.MinValue or double.MaxValue leaves that side of
        /// an axis unbounded.
        /// </summary>
        double EditMinX;
        double EditMaxX;
        double EditMinZ;
        double EditMaxZ;
        /// <summary>
        /// Assigned from Stage.Parent in the constructor. Its X/Z extents bound the centre of the
        /// segment-handle drag.
        /// </summary>
        public DesignSection DesignSection { get; set; }

        /// <summary>
        /// Source objects of the point drag and the segment drag in progress. Each is set by its
        /// StartDragInit and read by the later callbacks of the same drag.
        /// </summary>
        PipingInspectorPointSourceObject PipingInspectorSourceObject;
        PipingInspectorSegmentSourceObject PipingInspectorSegmentSourceObject;

        #region PipingInspectorPoint Drag - Drop

        public bool PointHandleForPipingInspector_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            PipingInspectorSourceObject = dragSourceObject as PipingInspectorPointSourceObject;
            int handleIndex = PipingInspectorSourceObject.HandleIndex;
            PointXZ MinPoint = ViewPortTO.MinPoint;
            PointXZ MaxPoint = ViewPortTO.MaxPoint;

            // Handle 0 is the min corner: it can move freely left and down but cannot pass the max
            // corner. Handle 1 is the reverse. For example, with the max point at (5,3), dragging
            // handle 0 to (7,1) gives a min point of (5,1).
            if (handleIndex == 0)
            {
                EditMaxZ = MaxPoint.Z.Value.Value;
                EditMinX = double.MinValue;
                EditMaxX = MaxPoint.X.Value.Value;
                EditMinZ = double.MinValue;
            }
            else
            {
                EditMaxZ = double.MaxValue;
                EditMinX = MinPoint.X.Value.Value;
                EditMaxX = double.MaxValue;
                EditMinZ = MinPoint.Z.Value.Value;
            }

            PipingInspectorSourceObject.Handle.SetDragBrush();

            return true;
        }
        public bool PointHandleForPipingInspector_DragOver(object sender, DragEventArgs e)
        {
            int handleIndex = PipingInspectorSourceObject.HandleIndex;
            double xs = e.GetPosition(EditCanvas).X;
            double ys = e.GetPosition(EditCanvas).Y;
            double xp = GeometryInfo.XStoXP(xs);
            double zp = GeometryInfo.YStoZP(ys);
            // Snapping is skipped only when Control is the only modifier held, so Ctrl+Shift still
            // snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xp = GeometryInfo.SnapX(xp);
                zp = GeometryInfo.SnapZ(zp);
            }

            EditNewX = xp;
            EditNewZ = zp;

            // X and Z are clamped separately, so a pointer beyond a bound still slides along the
            // other axis.
            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            // The corner is replaced with a new PointXZ rather than edited in place. The handle
            // centre is then updated to match.
            if (handleIndex == 0)
            {
                PipingInspectorSourceObject.ViewPortTO.MinPoint = new PointXZ(EditNewX, EditNewZ);
            }
            else
            {
                PipingInspectorSourceObject.ViewPortTO.MaxPoint = new PointXZ(EditNewX, EditNewZ);
            }
            PipingInspectorSourceObject.Handle.CenterP.X.Value = EditNewX;
            PipingInspectorSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            // The segment handle is kept at the midpoint of the two point handles. For example,
            // corners (0,0) and (4,2) put it at (2,1).
            SegmentHandleList[0].CenterP.X.Value = PointHandleList[0].CenterP.X.Value.Value + (PointHandleList[1].CenterP.X.Value.Value - PointHandleList[0].CenterP.X.Value.Value) / 2;
            SegmentHandleList[0].CenterP.Z.Value = PointHandleList[0].CenterP.Z.Value.Value + (PointHandleList[1].CenterP.Z.Value.Value - PointHandleList[0].CenterP.Z.Value.Value) / 2;
            Recalculate();
            return true;
        }
        public bool PointHandleForPipingInspector_Drop(object sender, DragEventArgs e)
        {

            // This is the only place the edit is sent to the command manager. DragOver changes
            // only the viewport object and the handles.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyPipingInspectorTOAction(ViewPortTO.CreateTO(PipingInspectorSourceObject.ViewPortTO)));

            return true;
        }
        public bool PointHandleForPipingInspector_DragAndDropFinished()
        {
            // Runs after Drop. A final Recalculate redraws with the normal brush.
            PipingInspectorSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
        #endregion
        #region PipingInspectorSegment Drag - Drop
        public bool SegmentHandleForPipingInspector_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            PipingInspectorSegmentSourceObject = dragSourceObject as PipingInspectorSegmentSourceObject;
            int handleIndex = PipingInspectorSegmentSourceObject.HandleIndex;
            PointXZ MinPoint = ViewPortTO.MinPoint;
            PointXZ MaxPoint = ViewPortTO.MaxPoint;

           
                // The segment drag is bounded by the design section extents rather than by the
                // viewport corners.
                EditMinX = DesignSection.XMin.Value.Value;
                EditMinZ = DesignSection.ZMin.Value.Value;
                EditMaxZ = DesignSection.ZMax.Value.Value;
                EditMaxX = DesignSection.XMax.Value.Value;
            

            PipingInspectorSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }
        public bool SegmentHandleForPipingInspector_DragOver(object sender, DragEventArgs e)
        {
            int handleIndex = PipingInspectorSegmentSourceObject.HandleIndex;
            double xs = e.GetPosition(EditCanvas).X;
            double ys = e.GetPosition(EditCanvas).Y;
            double xp = GeometryInfo.XStoXP(xs);
            double zp = GeometryInfo.YStoZP(ys);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xp = GeometryInfo.SnapX(xp);
                zp = GeometryInfo.SnapZ(zp);
            }

            EditNewX = xp;
            EditNewZ = zp;

            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Width and height are measured before the corners are rewritten, so the viewport
            // keeps its size while it moves.
            var horizontalDistance = PipingInspectorSegmentSourceObject.ViewPortTO.MaxPoint.X.Value.Value - PipingInspectorSegmentSourceObject.ViewPortTO.MinPoint.X.Value.Value;
            var verticalDistance = PipingInspectorSegmentSourceObject.ViewPortTO.MaxPoint.Z.Value.Value - PipingInspectorSegmentSourceObject.ViewPortTO.MinPoint.Z.Value.Value;

            // The clamped position becomes the new centre. For example, min (0,0), max (4,2)
            // dragged to (10,5) gives min (8,4) and max (12,6). Only the centre is clamped, not
            // the corners.
            PipingInspectorSegmentSourceObject.ViewPortTO.MinPoint = new PointXZ(EditNewX - horizontalDistance * 0.5, EditNewZ - verticalDistance * 0.5);
            PipingInspectorSegmentSourceObject.ViewPortTO.MaxPoint = new PointXZ(EditNewX + horizontalDistance * 0.5, EditNewZ + verticalDistance * 0.5);


            PipingInspectorSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            PipingInspectorSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // The point handles are moved to the new corners directly, so they stay in step with
            // the viewport.
            PointHandleList[0].CenterP.X.Value = EditNewX - horizontalDistance * 0.5;
            PointHandleList[0].CenterP.Z.Value = EditNewZ - verticalDistance * 0.5;
            PointHandleList[1].CenterP.X.Value = EditNewX + horizontalDistance * 0.5;
            PointHandleList[1].CenterP.Z.Value = EditNewZ + verticalDistance * 0.5;

            Recalculate();
            return true;
        }
        public bool SegmentHandleForPipingInspector_Drop(object sender, DragEventArgs e)
        {

            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyPipingInspectorTOAction(ViewPortTO.CreateTO(PipingInspectorSegmentSourceObject.ViewPortTO)));

            return true;
        }
        public bool SegmentHandleForPipingInspector_DragAndDropFinished()
        {
            PipingInspectorSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
        #endregion
    }
}
