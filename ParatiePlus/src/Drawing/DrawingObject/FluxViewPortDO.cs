using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Oggetto di disegno e di interazione con i FluxViewPortPointHandleDO
    /// </summary>
    public class FluxViewPortDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FluxViewPortDO));

        /// <summary>
        /// Oggetto che contiene informazioni di georeferenziazione
        /// </summary>
        private GeometryInfo GeometryInfo;

        /// <summary>
        /// Canvas per il disegno degli oggetti FluxViewPortPointHandleDO
        /// </summary>
        private Canvas Canvas;

        /// <summary>
        /// DesignSection a cui si riferisce l'oggetto di disegno
        /// </summary>
        public DesignSection DesignSection { get; set; }

        /// <summary>
        /// Stage a cui si riferisce l'oggetto di disegno
        /// </summary>
        private Stage Stage;

        /// <summary>
        /// ViewPortTO di riferimento
        /// </summary>
        private ViewPortTO ViewPortTO;

        /// <summary>
        /// Canvas per la vista dell'oggetto grafico
        /// </summary>
        private Canvas ViewCanvas;

        /// <summary>
        /// Canvas per l'area sensibile dell'oggetto grafico
        /// </summary>
        private Canvas SensitiveCanvas;

        /// <summary>
        /// Canvas per l'area editabile dell'oggetto grafico
        /// </summary>
        private Canvas EditCanvas;

        /// <summary>
        /// Canvas per l'area informativa dell'oggetto grafico
        /// </summary>
        private Canvas OverlayedInfoCanvas;

        /// <summary>
        /// Canvas per info extra dell'oggetto grafico
        /// </summary>
        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// Canvas di pertinenza per la vista dell'oggetto grafico
        /// </summary>
        private Canvas ExternalViewCanvas;

        /// <summary>
        /// Canvas di pertinenza per l'area sensibile dell'oggetto grafico
        /// </summary>
        private Canvas ExternalSensitiveCanvas;

        /// <summary>
        /// Canvas di pertinenza per l'area editabile dell'oggetto grafico
        /// </summary>
        private Canvas ExternalEditCanvas;

        /// <summary>
        /// Canvas di pertinenza per l'area informativa dell'oggetto grafico
        /// </summary>
        private Canvas ExternalOverlayedInfoCanvas;

        /// <summary>
        /// Canvas di pertinenza per info extra dell'oggetto grafico
        /// </summary>
        private Canvas ExternalExtraInfoCanvas;

        /// <summary>
        /// Figura di disegno dell'oggetto grafico in vista
        /// </summary>
        private FluxViewPortFigure ViewFigure;

        /// <summary>
        /// Figura di disegno dell'oggetto grafico per la modifica
        /// </summary>
        private FluxViewPortFigure EditFigure;

        /// <summary>
        /// Lista di PointHandle di modifica dell'oggetto grafico
        /// </summary>
        private List<FluxViewPortPointHandle> PointHandleList;

        /// <summary>
        /// Lista di SegmentHandle di modifica dell'oggetto grafico
        /// </summary>
        private List<FluxViewPortSegmentHandle> SegmentHandleList;

        /// <summary>
        /// Coodinata x minima da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditMinX;

        /// <summary>
        /// Coodinata x massima da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditMaxX;

        /// <summary>
        /// Nuova coodinata x da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditNewX;

        /// <summary>
        /// Nuova coodinata z da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditNewZ;

        /// <summary>
        /// Coodinata z minima da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditMinZ;

        /// <summary>
        /// Coodinata z massima da verificare durante un trascinamento di un handle nella modalità di modifica
        /// </summary>
        private double EditMaxZ;

        /// <summary>
        /// Oggetto sorgente per la gestione drag&drop dei FluxViewPortPointHandle
        /// </summary>
        private FluxViewPortPointSourceObject FluxViewPortSourceObject;

        /// <summary>
        /// Oggetto sorgente per la gestione drag&drop dei FluxViewPortSegmentHandle
        /// </summary>
        private FluxViewPortSegmentSourceObject FluxViewPortSegmentSourceObject;

        /// <summary>
        /// Builds both figures and the drag handles, then attaches the private layer canvases to
        /// the external ones; Destroy later detaches exactly these five children.
        /// </summary>
        public FluxViewPortDO(GeometryInfo geometryInfo,
                                Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
                                Stage stage, ViewPortTO viewPortTO)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.Stage = stage;
            // The section is taken from the stage's parent, so a stage without a parent leaves
            // DesignSection null and the centre drag's bounds lookup would then throw.
            this.DesignSection = this.Stage.Parent;
            this.ViewPortTO = viewPortTO;

            this.ViewCanvas = new Canvas();
            this.SensitiveCanvas = new Canvas();
            this.EditCanvas = new Canvas();
            this.OverlayedInfoCanvas = new Canvas();
            this.ExtraInfoCanvas = new Canvas();

            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            this.ViewFigure = new FluxViewPortFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.Stage, this.ViewPortTO);
            // The edit figure gets the edit canvas for both drawing and sensitivity, so while
            // selected there is no separate hit layer.
            this.EditFigure = new FluxViewPortFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, this, this.Stage, this.ViewPortTO);

            // Handles must exist before the figures are shown, because Recalculate walks the
            // handle lists.
            this.CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.Stage, this.ViewPortTO);

            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

            // Each figure reads its own selection state once at construction; Recalculate later
            // switches layers on the view figure's flag alone.
            this.ViewFigure.CheckSelected();
            this.EditFigure.CheckSelected();
        }

        /// <summary>
        /// Esegue il refresh grafico dell'oggetto.
        /// </summary>
        public void Recalculate()
        {
            // Only one of the view and edit canvases is visible at a time, chosen by the view
            // figure's selection state; handles are recalculated in both branches.
            if (!this.ViewFigure.Selected)
            {
                this.ViewCanvas.Visibility = Visibility.Visible;
                this.EditCanvas.Visibility = Visibility.Collapsed;

                if (this.ViewFigure != null) this.ViewFigure.Recalculate();

                if (this.PointHandleList != null) foreach (var pointHandle in this.PointHandleList) pointHandle.Recalculate();
                if (this.SegmentHandleList != null) foreach (var segmentHandle in this.SegmentHandleList) segmentHandle.Recalculate();
            }
            else
            {
                this.ViewCanvas.Visibility = Visibility.Collapsed;
                this.EditCanvas.Visibility = Visibility.Visible;

                if (this.EditFigure != null) this.EditFigure.Recalculate();

                if (this.PointHandleList != null) foreach (var pointHandle in this.PointHandleList) pointHandle.Recalculate();
                if (this.SegmentHandleList != null) foreach (var segmentHandle in this.SegmentHandleList) segmentHandle.Recalculate();
            }
        }

        /// <summary>
        /// Distrugge l'oggetto grafico.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (this.ViewFigure != null)
            {
                // The passed canvases may differ from the external ones held here; removing a
                // child that is absent is a no-op in WPF, so the removals below are not duplicated
                // work that fails.
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                this.ViewFigure.Destroy();
            }

            if (this.EditFigure != null)
            {
                editCanvas.Children.Remove(this.EditCanvas);
                this.EditFigure.Destroy();
            }

            this.ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Remove(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }

        /// <summary>
        /// Crea gli handle di modifica.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, Stage stage, ViewPortTO viewPortTO)
        {
            // creo le point handle list...
            this.PointHandleList = new List<FluxViewPortPointHandle>();
            // When viewPortTO is null both lists stay empty, and any drag handler indexing
            // PointHandleList[0] or SegmentHandleList[0] would throw.
            this.SegmentHandleList = new List<FluxViewPortSegmentHandle>();

            if (viewPortTO != null)
            {
                // Midpoint of the rectangle, e.g. Min (2, -4) and Max (10, 0) give centre (6, -2).
                // Every coordinate must have a value or the null-forgiving access throws.
                var centerP = new PointXZ(viewPortTO.MinPoint.X.Value!.Value + (viewPortTO.MaxPoint.X.Value!.Value - viewPortTO.MinPoint.X.Value!.Value) / 2, viewPortTO.MinPoint.Z.Value!.Value + (viewPortTO.MaxPoint.Z.Value!.Value - viewPortTO.MinPoint.Z.Value!.Value) / 2);

                // creo le figure del handler


                // figure bordo/punti                
                var pointHandle1 = new FluxViewPortPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, new PointXZ(viewPortTO.MinPoint), viewPortTO);
                // Index 0 is always the min corner and index 1 the max corner; the drag handlers
                // rely on this order for both the lists and the HandleIndex values.
                this.PointHandleList.Add(pointHandle1);
                var pointHandle2 = new FluxViewPortPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, new PointXZ(viewPortTO.MaxPoint), viewPortTO);
                this.PointHandleList.Add(pointHandle2);

                // figura spostamento bordo/punti
                var dragAndDropManager1 = new DragAndDrop();
                // The drag listens on the parent of the external view canvas, so that canvas must
                // already be in the visual tree with a Canvas parent.
                dragAndDropManager1.Init(new FluxViewPortPointSourceObject(viewPortTO, 0, pointHandle1), pointHandle1.Shape, this.Canvas.Parent as Canvas, this.PointHandleForFluxViewPort_StartDragInit, this.PointHandleForFluxViewPort_DragOver, this.PointHandleForFluxViewPort_Drop, this.PointHandleForFluxViewPort_DragAndDropFinished, Cursors.SizeAll);

                var dragAndDropManager2 = new DragAndDrop();
                dragAndDropManager2.Init(new FluxViewPortPointSourceObject(viewPortTO, 1, pointHandle2), pointHandle2.Shape, this.Canvas.Parent as Canvas, this.PointHandleForFluxViewPort_StartDragInit, this.PointHandleForFluxViewPort_DragOver, this.PointHandleForFluxViewPort_Drop, this.PointHandleForFluxViewPort_DragAndDropFinished, Cursors.SizeAll);

                // The two integers are passed through unchanged to the segment handle's
                // constructor.
                var segmentHandle = new FluxViewPortSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8, viewPortTO);
                this.SegmentHandleList.Add(segmentHandle);

                // figura spostamento
                var dragAndDropManager = new DragAndDrop();
                dragAndDropManager.Init(new FluxViewPortSegmentSourceObject(viewPortTO, 0, segmentHandle), segmentHandle.Shape, this.Canvas.Parent as Canvas, this.SegmentHandleForFluxViewPort_StartDragInit, this.SegmentHandleForFluxViewPort_DragOver, this.SegmentHandleForFluxViewPort_Drop, this.SegmentHandleForFluxViewPort_DragAndDropFinished, Cursors.SizeAll);
            }
        }

        /// <summary>
        /// Gestisce l'handler iniziale del drag and drop del ptHandle
        /// </summary>
        /// <param name="dragSourceObject"> l'oggetto dal quale parte il drag and drop </param>
        /// <param name="e"></param>
        public bool PointHandleForFluxViewPort_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            this.FluxViewPortSourceObject = dragSourceObject as FluxViewPortPointSourceObject;

            // Corner bounds are frozen at drag start: the min corner may move anywhere below and
            // left of the max corner, and the max corner anywhere above and right of the min
            // corner. The rectangle can therefore collapse to zero width or height but never
            // invert.
            var handleIndex = this.FluxViewPortSourceObject.HandleIndex;

            var minP = this.ViewPortTO.MinPoint;
            var maxP = this.ViewPortTO.MaxPoint;
            if (handleIndex == 0)
            {
                // MinValue and MaxValue leave that side open, so a corner is not held inside the
                // section bounds.
                this.EditMaxZ = maxP.Z.Value!.Value;
                this.EditMinX = double.MinValue;
                this.EditMaxX = maxP.X.Value!.Value;
                this.EditMinZ = double.MinValue;
            }
            else
            {
                this.EditMaxZ = double.MaxValue;
                this.EditMinX = minP.X.Value!.Value;
                this.EditMaxX = double.MaxValue;
                this.EditMinZ = minP.Z.Value!.Value;
            }

            this.FluxViewPortSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Gestistce il sorgete per il drag quando avviene il movimento.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool PointHandleForFluxViewPort_DragOver(Object sender, DragEventArgs e)
        {
            var handleIndex = this.FluxViewPortSourceObject.HandleIndex;

            // Screen Y is turned into model Z by the geometry info, so the Z clamps below work in
            // model units, not pixels.
            var mousePositionX = e.GetPosition(this.EditCanvas).X;
            var mousePositionY = e.GetPosition(this.EditCanvas).Y;

            var newX = this.GeometryInfo.XStoXP(mousePositionX);
            var newZ = this.GeometryInfo.YStoZP(mousePositionY);

            // Holding Control alone skips grid snapping; any other modifier combination still
            // snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            this.EditNewX = newX;
            this.EditNewZ = newZ;

            // Clamping happens after snapping, so a bound that is not on the grid wins over the
            // snapped value.
            if (this.EditNewX < this.EditMinX) this.EditNewX = this.EditMinX;
            else if (this.EditNewX > this.EditMaxX) this.EditNewX = this.EditMaxX;

            if (this.EditNewZ > this.EditMaxZ) this.EditNewZ = this.EditMaxZ;
            else if (this.EditNewZ < this.EditMinZ) this.EditNewZ = this.EditMinZ;

            // Aggiorno po
            if (handleIndex == 0)
                this.FluxViewPortSourceObject.ViewPortTO.MinPoint = new PointXZ(this.EditNewX, this.EditNewZ);
            else
                this.FluxViewPortSourceObject.ViewPortTO.MaxPoint = new PointXZ(this.EditNewX, this.EditNewZ);

            this.FluxViewPortSourceObject.Handle.CenterP.X.Value = this.EditNewX;
            this.FluxViewPortSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;

            // The centre handle is recomputed from the two corner handles, so the corners must be
            // updated first.
            this.SegmentHandleList[0].CenterP.X.Value = this.PointHandleList[0].CenterP.X.Value!.Value + (this.PointHandleList[1].CenterP.X.Value!.Value - this.PointHandleList[0].CenterP.X.Value!.Value) / 2;
            this.SegmentHandleList[0].CenterP.Z.Value = this.PointHandleList[0].CenterP.Z.Value!.Value + (this.PointHandleList[1].CenterP.Z.Value!.Value - this.PointHandleList[0].CenterP.Z.Value!.Value) / 2;

            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Gestisce l'handler per il termine del drag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool PointHandleForFluxViewPort_Drop(Object sender, DragEventArgs e)
        {
            // registro l'azione 
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyFluxViewPortTOAction(TransferObject.ViewPortTO.CreateTO(this.FluxViewPortSourceObject.ViewPortTO)));

            return true;
        }

        /// <summary>
        /// Gestisce il completamento del drag and drop del Handle
        /// </summary>
        public bool PointHandleForFluxViewPort_DragAndDropFinished()
        {
            // The brush is reset and a redraw done whether or not a drop occurred, so a cancelled
            // drag still looks normal.
            this.FluxViewPortSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }

        /// <summary>
        /// Gestisce l'handler iniziale del drag and drop del segmentHandle
        /// </summary>
        /// <param name="dragSourceObject"> l'oggetto dal quale parte il drag and drop </param>
        /// <param name="e"></param>
        public bool SegmentHandleForFluxViewPort_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            this.FluxViewPortSegmentSourceObject = dragSourceObject as FluxViewPortSegmentSourceObject;

            var handleIndex = this.FluxViewPortSegmentSourceObject.HandleIndex;

            var minP = this.ViewPortTO.MinPoint;
            var maxP = this.ViewPortTO.MaxPoint;

            // The centre drag clamps the centre point itself to the section bounds, not the
            // rectangle, so up to half the width or height can stick out past an edge.
            this.EditMinX = this.DesignSection.XMin.Value!.Value;
            this.EditMinZ = this.DesignSection.ZMin.Value!.Value;
            this.EditMaxZ = this.DesignSection.ZMax.Value!.Value;
            this.EditMaxX = this.DesignSection.XMax.Value!.Value;

            this.FluxViewPortSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Gestistce il sorgete per il drag quando avviene il movimento.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandleForFluxViewPort_DragOver(Object sender, DragEventArgs e)
        {
            var handleIndex = this.FluxViewPortSegmentSourceObject.HandleIndex;

            var mousePositionX = e.GetPosition(this.EditCanvas).X;
            var mousePositionY = e.GetPosition(this.EditCanvas).Y;

            var newX = this.GeometryInfo.XStoXP(mousePositionX);
            var newZ = this.GeometryInfo.YStoZP(mousePositionY);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            this.EditNewX = newX;
            this.EditNewZ = newZ;

            if (this.EditNewX < this.EditMinX) this.EditNewX = this.EditMinX;
            else if (this.EditNewX > this.EditMaxX) this.EditNewX = this.EditMaxX;

            if (this.EditNewZ > this.EditMaxZ) this.EditNewZ = this.EditMaxZ;
            else if (this.EditNewZ < this.EditMinZ) this.EditNewZ = this.EditMinZ;

            // Aggiorno po
            var xLen = this.FluxViewPortSegmentSourceObject.ViewPortTO.MaxPoint.X.Value!.Value - this.FluxViewPortSegmentSourceObject.ViewPortTO.MinPoint.X.Value!.Value;
            var zLen = this.FluxViewPortSegmentSourceObject.ViewPortTO.MaxPoint.Z.Value!.Value - this.FluxViewPortSegmentSourceObject.ViewPortTO.MinPoint.Z.Value!.Value;

            this.FluxViewPortSegmentSourceObject.ViewPortTO.MinPoint = new PointXZ(this.EditNewX - xLen * 0.5, this.EditNewZ - zLen * 0.5);
            this.FluxViewPortSegmentSourceObject.ViewPortTO.MaxPoint = new PointXZ(this.EditNewX + xLen * 0.5, this.EditNewZ + zLen * 0.5);

            this.FluxViewPortSegmentSourceObject.Handle.CenterP.X.Value = this.EditNewX;
            this.FluxViewPortSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;

            // The corner handles are set from the same centre and half sizes as the transfer
            // object, keeping handles and data in step.
            this.PointHandleList[0].CenterP.X.Value = this.EditNewX - xLen * 0.5;
            this.PointHandleList[0].CenterP.Z.Value = this.EditNewZ - zLen * 0.5;
            this.PointHandleList[1].CenterP.X.Value = this.EditNewX + xLen * 0.5;
            this.PointHandleList[1].CenterP.Z.Value = this.EditNewZ + zLen * 0.5;

            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Gestisce il completamento del drag 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandleForFluxViewPort_Drop(Object sender, DragEventArgs e)
        {
            // registro l'azione 
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyFluxViewPortTOAction(TransferObject.ViewPortTO.CreateTO(this.FluxViewPortSegmentSourceObject.ViewPortTO)));

            return true;
        }

        /// <summary>
        /// Gestisce il completamento del drag and drop del Handle
        /// </summary>
        public bool SegmentHandleForFluxViewPort_DragAndDropFinished()
        {
            this.FluxViewPortSegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }
    }
}
