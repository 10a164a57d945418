/*
 * Draws a rectangular viewport on a stage and lets the user edit it through three handles: two
 * corner points and a centre segment handle. The constructor creates five private canvases and
 * adds them to the matching external layers. It builds a view figure and an edit figure, creates
 * the handles, and wires the drag callbacks from the partial Events file. Recalculate shows either
 * the view layer or the edit layer, depending on the view figure's selection state, then redraws
 * the handles. Destroy detaches the canvases. The two source-object classes carry the viewport,
 * handle index and handle through a drag.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public partial class PipingInspectorDO : Canvas
    {
        //----------------------------------------------------------------------------------------------------
        #region Variables
        //----------------------------------------------------------------------------------------------------

        private GeometryInfo GeometryInfo;

        /// <summary>
        /// Holds the external view canvas. Its Parent, cast to Canvas, is the surface passed to
        /// every DragAndDrop.
        /// </summary>
        private Canvas Canvas;
        private Stage Stage;
        private ViewPortTO ViewPortTO;

        /// <summary>
        /// Private layers owned by this object. Each is added as a child of the matching external
        /// canvas, and Destroy removes it again.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        /// <summary>
        /// ViewFigure draws the unselected state. EditFigure draws the selected state. Both are
        /// built on the same viewport object.
        /// </summary>
        private PipingInspectorFigure ViewFigure;
        private PipingInspectorFigure EditFigure;

        /// <summary>
        /// Index 0 is the min corner and index 1 the max corner. The drag callbacks address the
        /// lists by these positions.
        /// </summary>
        private List<PipingInspectorPointHandle> PointHandleList;
        private List<PipingInspectorSegmentHandle> SegmentHandleList;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PipingInspectorDO));
        #endregion


        public PipingInspectorDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage, ViewPortTO viewPortTO)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            // Requires stage to be non-null, since Parent is read here.
            DesignSection = Stage.Parent;
            ViewPortTO = viewPortTO;

            //---------------------------------------------
            // Criacao dos canvas.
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

            //---------------------------------------------
            ViewFigure = new PipingInspectorFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Stage, ViewPortTO);

            // The edit figure uses EditCanvas for both its drawing canvas and its sensitive
            // canvas.
            EditFigure = new PipingInspectorFigure(GeometryInfo, EditCanvas, EditCanvas, this, Stage, ViewPortTO);

            // The handles are drawn on EditCanvas, so they are visible only while the edit layer
            // is shown.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, Stage, ViewPortTO);

            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
            //---------------------------------------------



            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
        }

        /// <summary>
        /// The selection state of ViewFigure alone chooses the layer: unselected shows ViewCanvas,
        /// selected shows EditCanvas. Handles are recalculated in both branches, even though they
        /// live on EditCanvas.
        /// </summary>
        public void Recalculate()
        {

            if (!ViewFigure.Selected)
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Collapsed;

                if (ViewFigure != null)
                {
                    ViewFigure.Recalculate();
                }
                // The lists are empty, not null, when the viewport is null, so these loops simply
                // do nothing in that case.
                if (this.PointHandleList != null)
                {
                    foreach (var handle in this.PointHandleList)
                    {
                        handle.Recalculate();
                    }
                }
                if (this.SegmentHandleList != null)
                {
                    foreach (var handle in this.SegmentHandleList)
                    {
                        handle.Recalculate();
                    }
                }

            }
            else
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Collapsed;
                EditCanvas.Visibility = System.Windows.Visibility.Visible;

                if (EditFigure != null)
                {
                    EditFigure.Recalculate();
                }
                if (this.PointHandleList != null)
                {
                    foreach (var handle in this.PointHandleList)
                    {
                        handle.Recalculate();
                    }
                }
                if (this.SegmentHandleList != null)
                {
                    foreach (var handle in this.SegmentHandleList)
                    {
                        handle.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the sensitive and edit layers from the canvases passed in before destroying each
        /// figure, then removes all five private layers from the external canvases stored at
        /// construction.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (ViewFigure != null)
            {
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                ViewFigure.Destroy();
            }
            if (EditFigure != null)
            {
                editCanvas.Children.Remove(this.EditCanvas);
                EditFigure.Destroy();
            }
            ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(this.EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }
        /// <summary>
        /// Builds the handles and their drags. The drag index passed to each point source object
        /// must match its position in PointHandleList, because StartDragInit picks bounds by that
        /// index.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, Stage stage, ViewPortTO viewPortTO)
        {
            PointHandleList = new List<PipingInspectorPointHandle>();
            SegmentHandleList = new List<PipingInspectorSegmentHandle>();

            // With a null viewport, no handles or drags are created and both lists stay empty.
            if (viewPortTO != null)
            {
                var MinPointOfPort = new PointXZ(viewPortTO.MinPoint);
                var MaxPointOfPort = new PointXZ(viewPortTO.MaxPoint);
                // The centre is the midpoint of the corners. For example, min (2,0) and max (6,4)
                // give (4,2).
                var Center = new PointXZ(viewPortTO.MinPoint.X.Value.Value + (viewPortTO.MaxPoint.X.Value.Value - viewPortTO.MinPoint.X.Value.Value) / 2,
                viewPortTO.MinPoint.Z.Value.Value + (viewPortTO.MaxPoint.Z.Value.Value - viewPortTO.MinPoint.Z.Value.Value) / 2);

                var minPointHandle = new PipingInspectorPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, MinPointOfPort, viewPortTO);
                PointHandleList.Add(minPointHandle);
                var maxPointHandle = new PipingInspectorPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, MaxPointOfPort, viewPortTO);
                PointHandleList.Add(maxPointHandle);


                var minPointDrag = new DragAndDrop();
                // Index 0 marks the min corner for the drag callbacks. Both corner drags share the
                // same callbacks.
                minPointDrag.Init(new PipingInspectorPointSourceObject(viewPortTO, 0, minPointHandle), minPointHandle.Shape, Canvas.Parent as Canvas,
                    this.PointHandleForPipingInspector_StartDragInit, this.PointHandleForPipingInspector_DragOver, this.PointHandleForPipingInspector_Drop, this.PointHandleForPipingInspector_DragAndDropFinished, Cursors.SizeAll);

                var maxPointDrag = new DragAndDrop();
                maxPointDrag.Init(new PipingInspectorPointSourceObject(viewPortTO, 1, maxPointHandle), maxPointHandle.Shape, Canvas.Parent as Canvas,
                    this.PointHandleForPipingInspector_StartDragInit, this.PointHandleForPipingInspector_DragOver, this.PointHandleForPipingInspector_Drop, this.PointHandleForPipingInspector_DragAndDropFinished, Cursors.SizeAll);


                // The segment handle starts at the viewport centre. The segment DragOver moves the
                // whole viewport relative to this point.
                var PipingInspectorSegmentHandle = new PipingInspectorSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, Center, 10, 8, viewPortTO);
                SegmentHandleList.Add(PipingInspectorSegmentHandle);

                var segmentDrag = new DragAndDrop();
                // The segment drag uses its own callbacks, which translate both corners together.
                segmentDrag.Init(new PipingInspectorSegmentSourceObject(viewPortTO, 0, PipingInspectorSegmentHandle), PipingInspectorSegmentHandle.Shape, Canvas.Parent as Canvas,
                    this.SegmentHandleForPipingInspector_StartDragInit, this.SegmentHandleForPipingInspector_DragOver, this.SegmentHandleForPipingInspector_Drop, this.SegmentHandleForPipingInspector_DragAndDropFinished, Cursors.SizeAll);

            }
        }

    }

    #region Drag and Drop PipingInspector
    /// <summary>
    /// Passed to DragAndDrop as the source of a corner drag. StartDragInit casts it back with `as`,
    /// and the later callbacks use its ViewPortTO, HandleIndex and Handle.
    /// </summary>
    public class PipingInspectorPointSourceObject
    {
        public PipingInspectorPointSourceObject(ViewPortTO viewPortTO, int handleIndex, PipingInspectorPointHandle handle)
        {
            this.ViewPortTO = viewPortTO;
            this.HandleIndex = handleIndex;
            this.Handle = handle;
        }

        #region Public Properties
        public ViewPortTO ViewPortTO { get; set; }
        public int HandleIndex { get; set; }
        public PipingInspectorPointHandle Handle { get; set; }
        #endregion
    }
    /// <summary>
    /// Source of the centre-handle drag. HandleIndex is always 0 here, and the segment callbacks
    /// read it but do not branch on it.
    /// </summary>
    public class PipingInspectorSegmentSourceObject
    {
        public PipingInspectorSegmentSourceObject(ViewPortTO viewPortTO, int handleIndex, PipingInspectorSegmentHandle handle)
        {
            this.ViewPortTO = viewPortTO;
            this.HandleIndex = handleIndex;
            this.Handle = handle;
        }

        #region Public Properties
        public ViewPortTO ViewPortTO { get; set; }
        public int HandleIndex { get; set; }
        public PipingInspectorSegmentHandle Handle { get; set; }
        #endregion
    }
    #endregion
}
