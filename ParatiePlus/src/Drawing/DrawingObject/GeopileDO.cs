/*
 * Draws one geopile and lets the user edit it by dragging. A read-only figure is bound to the
 * model geopile, and an editable figure is bound to a transfer-object copy that has three handles:
 * top, bottom and whole. The constructor builds four child canvases, hangs them on the external
 * canvases and wires each handle to a DragAndDrop with the four drag callbacks below. A drag runs
 * in order: StartDragInit fixes the allowed range for the handle, DragOver snaps, clamps and
 * writes the position into the transfer object and the handle centres, Drop registers a modify
 * action and undoes it if the geopile breaks an attached tieback, and DragAndDropFinished restores
 * the handle brush. Recalculate shows either the view canvas or the edit canvas, depending on
 * whether the view figure is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.Figure;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Both figures are handed this object as their owner, so a figure and its handles share the
    /// geometry, canvases and transfer object stored here.
    /// </summary>
    public class GeopileDO : Canvas
    {

        #region Private member
        private GeometryInfo GeometryInfo = null;
        private Canvas Canvas;

        /// <summary>
        /// The model geopile, drawn by the view figure and used to build GeopileTO; drags never
        /// write to it directly.
        /// </summary>
        private Geopile Geopile = null;
        private Wall Wall = null;
        private DesignSection DesignSection = null;

        /// <summary>
        /// Transfer-object copy of the geopile that the edit figure draws and every drag callback
        /// changes.
        /// </summary>
        private TransferObject.GeopileTO GeopileTO = null;
        /// <summary>
        /// Looked up once in the constructor; Drop checks the dragged geopile against its Z and X.
        /// </summary>
        private TieBack Attached_Tieback = null;

        private GeopileFigure ViewGeopileFigure = null;
        private GeopileFigure EditGeopileFigure = null;

        // ViewCanvas: il figure visitato contiene figure e label
        private Canvas ViewCanvas = null;
        // Un canvas con elementi visualizzati ma non modificabili
        private Canvas SensitiveCanvas = null;
        // Il figure modificato contiene il figure e gli handle, è diverso da zero solo se è attivo
        private Canvas EditCanvas = null;
        // Il figure modificato in caso di selezione multipla contiene le labels di spostamento degli handler
        private Canvas OverlayedInfoCanvas = null;


        /// <summary>
        /// Holds the handles in the order top, bottom, whole, so index 0, 1 and 2 match
        /// SegmentIndex and DragOver reads the list by those indices.
        /// </summary>
        private List<GeopileSegmentHandle> SegmentHandleList = null;

        /// <summary>
        /// Set at the start of each drag and read by the later callbacks of the same drag; null
        /// before the first drag.
        /// </summary>
        private GeopileSegmentSourceObject GeopileSegmentSourceObject = null;
        /// <summary>
        /// Plan coordinates of the current drag; the Min/Max pairs are set in StartDragInit and
        /// bound EditNewZ/EditNewX in DragOver, with the X pair only set for a whole drag.
        /// </summary>
        private double EditMinX, EditMaxX, EditNewX, EditStartMouseX, EditStartPointX, EditNewZ, EditMinZ, EditMaxZ, EditStartMouseZ, EditStartPointZ;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(GeopileDO));
        #endregion Private member


        public GeopileDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Geopile geopile, bool active)
        {
            GeometryInfo = geometryInfo;
            // Must be assigned before CreateEditHandler, which passes Canvas.Parent to DragAndDrop
            // as the drag surface.
            Canvas = externalViewCanvas;
            Geopile = geopile;

            Wall = Geopile.Wall;
            // The design section supplies the ZMin/ZMax and XMin/XMax limits used when dragging.
            DesignSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopile.Id);

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            // The edit figure and the handles work on this copy, so a drag changes the transfer
            // object rather than Geopile.
            GeopileTO = TransferObject.GeopileTO.CreateTO(Geopile);
            Attached_Tieback = ParatiePlus.Util.ServiceLocator.GeopileService.GetAttachedTieBack(GeopileTO);

            ViewGeopileFigure = new GeopileFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Geopile, active);
            // The edit figure uses EditCanvas for both its drawing and sensitive canvas, so the
            // whole editable figure shows or hides with EditCanvas.
            EditGeopileFigure = new GeopileFigure(GeometryInfo, EditCanvas, EditCanvas, this, GeopileTO, active);

            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, GeopileTO);


            // The four private canvases appear only after being added to the external layers; each
            // goes into its own layer.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            ViewGeopileFigure.CheckSelected();
            EditGeopileFigure.CheckSelected();
        }


        /// <summary>
        /// Builds the three handles and gives each its own DragAndDrop with the same callbacks; the
        /// source object's index tells the callbacks which handle moved. With a null transfer
        /// object the list stays empty.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, TransferObject.GeopileTO geopileTO)
        {
            // Direzione di drag

            SegmentHandleList = new List<GeopileSegmentHandle>();

            // Geopile handle top
            if (geopileTO != null)
            {
                // Top and bottom handles get a vertical-resize cursor because they only change
                // elevation.
                Cursor dragCursor = Cursors.SizeNS;
                double? size = 10;


                // Top
                PointXZ topCenter = new PointXZ(geopileTO.X, geopileTO.TopElevation);
                double? height = 8;
                GeopileSegmentHandle topSegmentHandle = new GeopileSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, topCenter, size, height, geopileTO);
                SegmentHandleList.Add(topSegmentHandle);

                // Drag del geopile top elevation
                DragAndDrop dragAndDrop = new DragAndDrop();
                // If Canvas.Parent is not a Canvas, the cast yields null for the drag surface.
                dragAndDrop.Init(new GeopileSegmentSourceObject(geopileTO, 0, topSegmentHandle), topSegmentHandle.Shape, Canvas.Parent as Canvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, dragCursor);

                // Bottom
                PointXZ bottomCenter = new PointXZ(geopileTO.X, geopileTO.BottomElevation);
                GeopileSegmentHandle bottomSegmentHandle = new GeopileSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, bottomCenter, size, height, geopileTO);
                SegmentHandleList.Add(bottomSegmentHandle);

                // Drag del geopile bottom elevation
                dragAndDrop = new DragAndDrop();

                dragAndDrop.Init(new GeopileSegmentSourceObject(geopileTO, 1, bottomSegmentHandle), bottomSegmentHandle.Shape, Canvas.Parent as Canvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, dragCursor);

                // Whole
                dragCursor = Cursors.SizeAll;
                // The whole handle sits midway along the pile: top 2 and bottom -10 give a centre
                // at -4. Both elevations must be non-null here.
                PointXZ wholeCenter = new PointXZ((double?)geopileTO.X, (geopileTO.BottomElevation.Value.Value + geopileTO.TopElevation.Value.Value) / 2);
                GeopileSegmentHandle geopileWholeHandle = new GeopileSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, wholeCenter, size, height, geopileTO);
                SegmentHandleList.Add(geopileWholeHandle);

                // Drag del geopile intero
                dragAndDrop = new DragAndDrop();

                dragAndDrop.Init(new GeopileSegmentSourceObject(geopileTO, 2, geopileWholeHandle), geopileWholeHandle.Shape, Canvas.Parent as Canvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, dragCursor);

            }
        }

        /// <summary>
        /// Called after every DragOver step and when a drag ends; the edit figure and the handles
        /// are recalculated only while the view figure is selected.
        /// </summary>
        public void Recalculate()
        {
            // Se non seleziono disegno il pannello deselezionato altrimenti uno editabile
            if (!ViewGeopileFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;

                if (ViewGeopileFigure != null)
                    ViewGeopileFigure.Recalculate();
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditGeopileFigure != null)
                    EditGeopileFigure.Recalculate();

                if (SegmentHandleList != null)
                    foreach (GeopileSegmentHandle handle in SegmentHandleList)
                        handle.Recalculate();
            }
        }

        /// <summary>
        /// Only the two figures are destroyed; the canvases added to the external layers are not
        /// removed here.
        /// </summary>
        public void Destroy()
        {
            if (ViewGeopileFigure != null)
                ViewGeopileFigure.Destroy();

            if (EditGeopileFigure != null)
                EditGeopileFigure.Destroy();
        }

        #region Wall Drag&Drop
        // Bottom Inizio Drag
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // Stored so DragOver, Drop and DragAndDropFinished can reach the dragged handle and
            // its transfer object.
            GeopileSegmentSourceObject = dragSourceObject as GeopileSegmentSourceObject;

            // The mouse position is converted from screen Y/X to plan Z/X before any limit is
            // applied.
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = EditStartMouseZ;

            EditStartMouseX = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            EditStartPointX = EditStartMouseX;

            if (GeopileSegmentSourceObject.SegmentIndex == 0) // Drag top
            {
                // The top can move from the current bottom elevation up to the section top, so it
                // can never pass below the bottom.
                EditMinZ = GeopileSegmentSourceObject.GeopileTO.BottomElevation.Value.Value;
                EditMaxZ = DesignSection.ZMax.Value.Value;
            }
            else if (GeopileSegmentSourceObject.SegmentIndex == 1) // Drag bottom
            {
                // The bottom can move from the section bottom up to the current top elevation.
                EditMinZ = DesignSection.ZMin.Value.Value;
                EditMaxZ = GeopileSegmentSourceObject.GeopileTO.TopElevation.Value.Value;
            }
            else if (GeopileSegmentSourceObject.SegmentIndex == 2) // Drag whole
            {
                // A whole drag clamps the centre to the section narrowed by half the pile length,
                // so with halfLength added back the top and bottom stay within ZMin and ZMax.
                double halfLength = (GeopileSegmentSourceObject.GeopileTO.TopElevation.Value.Value - GeopileSegmentSourceObject.GeopileTO.BottomElevation.Value.Value) / 2;
                // With ZMin -20, ZMax 0, top -2 and bottom -12, halfLength is 5, so the centre is
                // limited to -15 through -5.
                EditMinZ = DesignSection.ZMin.Value.Value + halfLength;
                EditMaxZ = DesignSection.ZMax.Value.Value - halfLength;

                // Only a whole drag moves the pile sideways, so X limits are set just in this
                // case.
                EditMinX = DesignSection.XMin.Value.Value;
                EditMaxX = DesignSection.XMax.Value.Value;
            }

            // The handle keeps the drag brush until DragAndDropFinished restores the normal one.
            GeopileSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        // Wal Drag&Drop: MouseOver
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double mouseYp = e.GetPosition(EditCanvas).Y;
            double zp = GeometryInfo.YStoZP(mouseYp);

            double mouseXc = e.GetPosition(EditCanvas).X;
            double xp = GeometryInfo.XStoXP(mouseXc);

            // Snapping is skipped only when Control is the sole modifier held; Control combined
            // with another key still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                zp = GeometryInfo.SnapZ(zp);
                xp = GeometryInfo.SnapX(xp);
            }

            // A whole drag keeps the pile length, so halfLength stays the same on every DragOver
            // of that drag.
            double halfLength = (GeopileSegmentSourceObject.GeopileTO.TopElevation.Value.Value - GeopileSegmentSourceObject.GeopileTO.BottomElevation.Value.Value) / 2;

            EditNewZ = zp;
            EditNewX = xp;

            // Check it's inside limits
            if (EditNewZ > EditMaxZ)
                EditNewZ = EditMaxZ;
            else if (EditNewZ < EditMinZ)
                EditNewZ = EditMinZ;

            // Check it's inside limits
            EditNewX = Math.Max(Math.Min(EditNewX, EditMaxX), EditMinX);

            // Update the transfer object
            if (GeopileSegmentSourceObject.SegmentIndex == 0) // Top
                GeopileSegmentSourceObject.GeopileTO.TopElevation = new PhysicalLength(EditNewZ);
            else if (GeopileSegmentSourceObject.SegmentIndex == 1) // Bottom
                GeopileSegmentSourceObject.GeopileTO.BottomElevation = new PhysicalLength(EditNewZ);
            else if (GeopileSegmentSourceObject.SegmentIndex == 2) // Whole
            {
                // The pile keeps its length: centre -8 with halfLength 5 gives top -3 and bottom
                // -13.
                GeopileSegmentSourceObject.GeopileTO.X = new PhysicalLength(EditNewX);
                GeopileSegmentSourceObject.GeopileTO.TopElevation = new PhysicalLength(EditNewZ + halfLength);
                GeopileSegmentSourceObject.GeopileTO.BottomElevation = new PhysicalLength(EditNewZ - halfLength);
            }


            // Handle centres are moved to match the transfer object so they redraw at the new
            // position.
            if (GeopileSegmentSourceObject.SegmentIndex == 0 || GeopileSegmentSourceObject.SegmentIndex == 1) // Top and Bottom
            {
                GeopileSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
                SegmentHandleList[GeopileSegmentSourceObject.SegmentIndex].CenterP.Z.Value = EditNewZ;
                // After a top or bottom move, the whole handle is re-centred midway between them.
                SegmentHandleList[2].CenterP.Z.Value = (SegmentHandleList[1].CenterP.Z.Value + SegmentHandleList[0].CenterP.Z.Value) / 2;
            }
            else if (GeopileSegmentSourceObject.SegmentIndex == 2)
            {
                GeopileSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;

                // The direction sequence gives -1 for the top handle (centre plus halfLength), 1
                // for the bottom one (minus halfLength), then resets to 0 so the whole handle sits
                // at EditNewZ.
                double direction = -1d;
                foreach (var handle in SegmentHandleList)
                {
                    if (direction > 1) direction = 0;

                    handle.CenterP.X.Value = EditNewX;
                    handle.CenterP.Z.Value = EditNewZ - direction * halfLength;
                    direction += 2;
                }
            }


            Recalculate();

            return true;
        }

        // Drop
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Registers a modify action built from the transfer object and a
            // StageGeopileDependentDataTO taken from it as it stands at drop time.
            TransferObject.StageGeopileDependentDataTO oldGeopileTOState = TransferObject.StageGeopileDependentDataTO.CreateTO(GeopileSegmentSourceObject.GeopileTO);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyGeopileTOAction(GeopileSegmentSourceObject.GeopileTO, oldGeopileTOState));

            // Check attached to tieback
            bool err = false;
            // Applies only when a tieback with a wall is attached. Its Z must lie between bottom
            // and top and its X must equal the pile's X; for example, a tieback at Z -3 and a top
            // dragged to -4 fails the first check. The first failing check shows a warning, and
            // the registered action is then undone.
            if (Attached_Tieback != null && Attached_Tieback.Wall != null)
            {
                if (GeopileSegmentSourceObject.GeopileTO.TopElevation < Attached_Tieback.Z)
                {
                    MessageBox.Show(ParatiePlusLocalization.GeopilePropertyRes.WarningLinkedToWallTopElevation, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    err = true;
                }
                else if (GeopileSegmentSourceObject.GeopileTO.BottomElevation > Attached_Tieback.Z)
                {
                    MessageBox.Show(ParatiePlusLocalization.GeopilePropertyRes.WarningLinkedToWallBottomElevation, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    err = true;
                }
                else if (GeopileSegmentSourceObject.GeopileTO.X != Attached_Tieback.X)
                {
                    MessageBox.Show(ParatiePlusLocalization.GeopilePropertyRes.WarningLinkedToWallX, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    err = true;
                }

                if (err)
                    ParatiePlus.Command.CommandManager.PerformUndo();
            }

            // Returns true even when the change was undone.
            return true;
        }

        // Fine drag (anche se non è stato fatto un drop, il drag è stato interrotto)
        public bool SegmentHandle_DragAndDropFinished()
        {
            // Runs whether the drag ended in a drop or was cancelled, so the handle brush and the
            // drawing are always restored here.
            GeopileSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        #endregion Wall Drag&Drop

    }

    /// <summary>
    /// Drag payload for one handle: the transfer object being edited, the handle's index (0 top, 1
    /// bottom, 2 whole) and the handle itself.
    /// </summary>
    public class GeopileSegmentSourceObject
    {
        public GeopileSegmentSourceObject(TransferObject.GeopileTO geopileTO, int segmentIndex, GeopileSegmentHandle handle)
        {
            GeopileTO = geopileTO;
            SegmentIndex = segmentIndex;
            Handle = handle;
        }

        #region Public Properties
        public TransferObject.GeopileTO GeopileTO { get; set; }
        /// <summary>
        /// Also used as the handle's position in GeopileDO's SegmentHandleList.
        /// </summary>
        public int SegmentIndex { get; set; }
        public GeopileSegmentHandle Handle { get; set; }
        #endregion Public Properties
    }
}
