/*
 * Draws a stage's custom water-table polyline in two modes. A view figure is fed from the model's
 * water and a copy of the physical points; an edit figure is fed from a transfer object and a
 * deep-copied point list, and draggable handles sit on the points. The constructor builds private
 * child canvases, attaches them to the caller's layer canvases, and creates one handle per point.
 * Recalculate switches which layers show, based on whether the view figure is selected. A handle
 * drag runs StartDragInit, then DragOver repeatedly, then Drop if released on target, then
 * DragAndDropFinished, all sharing the bound and snapshot fields below.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Oggetto grafico che raccoglie le figure e le maniglie della linea di falda personalizzata
    /// </summary>
    public class WaterCustomLineDO : Canvas
    {
        #region FIELDS

        private static readonly ILog logger = LogManager.GetLogger(typeof(WaterCustomLineDO));

        private readonly GeometryInfo _geometryInfo;

        private readonly Canvas _canvas;

        private readonly Water _water;

        /// <summary>
        /// Copy of the caller's list, so later changes to the caller's list do not reach the view
        /// figure.
        /// </summary>
        private readonly List<PointXZ> _physicalPoints;

        public Stage Stage { get; set; }

        public DesignSection DesignSection { get; set; }

        /// <summary>
        /// Working copy of the water that drags write into; on drop it is handed to a
        /// ModifyWaterTOAction for the stage.
        /// </summary>
        private WaterTO _waterTO;

        private WaterCustomLineFigure _viewWaterLineFigure;
        private WaterCustomLineFigure _editWaterLineFigure;

        private Canvas _viewCanvas;

        private Canvas _sensitiveCanvas;

        private Canvas _editCanvas;

        private Canvas _overlayedInfoCanvas;

        private Canvas _extraInfoCanvas;

        #region POINTS HANDLER

        /// <summary>
        /// One handle per point, in the same order as PointListForEditFigure.
        /// </summary>
        private List<WaterLinePointHandle> _pointHandleList;
        private WaterLinePointSourceObject WaterLinePointSourceObject;
        #endregion

        #region POINTS MANIPULATION & EDIT

        /// <summary>
        /// Points the handles edit; DragOver and DragAndDropFinished replace this list with a new
        /// one rebuilt from the transfer object.
        /// </summary>
        public List<PointXZ> PointListForEditFigure { get; set; }

        #endregion
        #region VALIDATION POINTS & POLYLINE
        /// <summary>
        /// Allowed ranges set by StartDragInit and used by DragOver to clamp the dragged point.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        /// <summary>
        /// Shallow snapshot taken at drag start; DragOver puts new PointXZ objects into the list
        /// instead of changing the old ones, so the snapshot keeps the original positions.
        /// </summary>
        private List<PointXZ> _pointsBeforeDrag;
        private double _dragStartX;
        private double _dragStartZ;
        /// <summary>
        /// Set only by Drop; DragAndDropFinished reads it to choose between keeping the edit and
        /// rolling it back.
        /// </summary>
        private bool _dragDropped;
        #endregion

        #endregion

        #region METHODS

        /// <summary>
        /// The stage's Parent must be a design section, because its Z limits bound every drag.
        /// </summary>
        public WaterCustomLineDO(GeometryInfo geometryInfo,
            Canvas externalViewCanvas,
            Canvas externalSensitiveCanvas, Canvas externalEditCanvas,
            Canvas externalOverlayedInfoCanvas,
            Canvas externalExtraInfoCanvas, Stage stage, Water water, List<PointXZ> physicalPoints, GraphicOptions graphicOptions)
        {
            this._geometryInfo = geometryInfo;
            this._canvas = externalViewCanvas;

            _water = water;
            _physicalPoints = new List<PointXZ>(physicalPoints);
            _waterTO = WaterTO.CreateTO(water);
            Stage = stage;
            DesignSection = stage.Parent;
            // Deep copy of the model's points, so editing never moves the model's own point
            // objects before a command is registered.
            PointListForEditFigure = GetPointList();

            // Private layers let this object show or hide its view and edit drawings as a group
            // inside the shared canvases.
            this._viewCanvas = new Canvas();
            this._sensitiveCanvas = new Canvas();
            this._editCanvas = new Canvas();
            this._overlayedInfoCanvas = new Canvas();
            this._extraInfoCanvas = new Canvas();


            // The view figure draws its shape on the view canvas and its hit area on the sensitive
            // canvas, from the model water.
            this._viewWaterLineFigure = new WaterCustomLineFigure(this._geometryInfo, this._viewCanvas,
                this._sensitiveCanvas, this._extraInfoCanvas, this, _water, _physicalPoints, false, graphicOptions);

            // The edit figure uses the edit canvas for both roles and reads the transfer object
            // and edit list, so it reflects drags before they are committed.
            this._editWaterLineFigure = new WaterCustomLineFigure(this._geometryInfo, this._editCanvas,
                this._editCanvas, this._extraInfoCanvas, this, _waterTO, PointListForEditFigure, true, graphicOptions);

            // Must come after PointListForEditFigure is filled, since one handle is created per
            // point.
            CreateEditHandler(_geometryInfo, _editCanvas, _overlayedInfoCanvas, _waterTO);

            // Each private layer goes under the matching external layer, keeping the external
            // z-order between view, hit-test, edit and info layers.
            externalViewCanvas.Children.Add(this._viewCanvas);
            externalSensitiveCanvas.Children.Add(this._sensitiveCanvas);
            externalEditCanvas.Children.Add(this._editCanvas);
            externalOverlayedInfoCanvas.Children.Add(this._overlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(this._extraInfoCanvas);

            this._viewWaterLineFigure.CheckSelected();
            this._editWaterLineFigure.CheckSelected();
        }

        /// <summary>
        /// Builds handles and drag wiring for each point; the drag surface is the parent canvas of
        /// the external view canvas.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, WaterTO waterTO)
        {
            _pointHandleList = new List<WaterLinePointHandle>();
            WaterLinePointHandle handle = null;
            for (int i = 0; i < PointListForEditFigure.Count; i++)
            {
                // The first and last points are marked vertical-only with a SizeNS cursor. With 4
                // points, indices 0 and 3 move only in Z and 1 and 2 move freely. A single point
                // gets one vertical-only handle, and an empty list gets none.
                if (i == 0 || (i == PointListForEditFigure.Count - 1))
                {

                    handle = new WaterLinePointHandle(Stage, geometryInfo, canvas,
                        overlayedInfoCanvas, false, PointListForEditFigure[i], waterTO);
                    _pointHandleList.Add(handle);
                    //DragAndDrop for point -> External canvas for dragging
                    DragAndDrop dragAndDrop = new DragAndDrop();
                    // The source object records the point index and the vertical-only flag, so the
                    // shared drag callbacks know which point to move and how.
                    dragAndDrop.Init(new WaterLinePointSourceObject(waterTO, i, true, handle), handle.Shape,
                        _canvas.Parent as Canvas,
                        PointHandleForPolyline_StartDragInit,
                        PointHandleForPolyline_DragOver,
                        PointHandleForPolyline_Drop,
                        PointHandleForPolyline_DragAndDropFinished, Cursors.SizeNS);
                }
                else if (i < PointListForEditFigure.Count - 1)
                {
                    // Interior points always have both neighbours, which StartDragInit relies on
                    // to read their X limits.
                    handle = new WaterLinePointHandle(Stage, geometryInfo, canvas,
                        overlayedInfoCanvas, true, PointListForEditFigure[i], waterTO);
                    _pointHandleList.Add(handle);

                    DragAndDrop dragAndDrop = new DragAndDrop();
                    dragAndDrop.Init(new WaterLinePointSourceObject(waterTO, i, false, handle), handle.Shape,
                        _canvas.Parent as Canvas,
                        PointHandleForPolyline_StartDragInit,
                        PointHandleForPolyline_DragOver,
                        PointHandleForPolyline_Drop,
                        PointHandleForPolyline_DragAndDropFinished, Cursors.SizeAll);
                }
            }
        }

        #region DISTRUTTORE
        /// <summary>
        /// Aggiorna la visibilità dei canvas e ricalcola figure e maniglie
        /// </summary>
        public void Recalculate()
        {
            // Both figures are recalculated in either branch. Handles are recalculated only while
            // the line is selected, because only then is the edit canvas that holds them visible.
            if (!_viewWaterLineFigure.Selected)
            {
                this._viewCanvas.Visibility = Visibility.Visible;
                this._sensitiveCanvas.Visibility = Visibility.Visible;
                this._editCanvas.Visibility = Visibility.Collapsed;

                if (_viewWaterLineFigure != null)
                {
                    this._viewWaterLineFigure.Recalculate();
                }
                if (_editWaterLineFigure != null)
                {
                    this._editWaterLineFigure.Recalculate();
                }
            }
            else
            {
                this._viewCanvas.Visibility = Visibility.Collapsed;
                this._sensitiveCanvas.Visibility = Visibility.Collapsed;
                this._editCanvas.Visibility = Visibility.Visible;

                if (_viewWaterLineFigure != null)
                {
                    this._viewWaterLineFigure.Recalculate();
                }
                if (_editWaterLineFigure != null)
                {
                    this._editWaterLineFigure.Recalculate();
                }
                if (_pointHandleList != null)
                {
                    foreach (WaterLinePointHandle item in _pointHandleList)
                    {
                        item.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Metodo distruttore
        /// </summary>
        /// <param name="sensitiveCanvas">Canvas sensibile contenitore</param>
        /// <param name="editCanvas">Canvas di modifica contenitore</param>
        /// <param name="extraInfoCanvas">Canvas delle informazioni aggiuntive contenitore</param>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas, Canvas extraInfoCanvas)
        {
            // Only the sensitive, edit and extra-info layers are detached from the given
            // containers here, and each figure and handle is destroyed.
            if (_viewWaterLineFigure != null)
            {
                sensitiveCanvas.Children.Remove(this._sensitiveCanvas);
                extraInfoCanvas.Children.Remove(this._extraInfoCanvas);
                this._viewWaterLineFigure.Destroy();
            }
            if (_editWaterLineFigure != null)
            {
                editCanvas.Children.Remove(this._editCanvas);
                extraInfoCanvas.Children.Remove(this._extraInfoCanvas);
                this._editWaterLineFigure.Destroy();
            }
            if (_pointHandleList != null)
            {
                foreach (WaterLinePointHandle item in _pointHandleList)
                {
                    item.Destroy();
                }
            }

        }
        #endregion
        /// <summary>
        /// Prepares a drag; returning true lets the drag begin.
        /// </summary>
        public bool PointHandleForPolyline_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {

            WaterLinePointSourceObject = dragSourceObject as WaterLinePointSourceObject;

            // Z is bounded by the design section's vertical extent for every point.
            EditMaxZ = this.DesignSection.ZMax.Value.Value;
            EditMinZ = this.DesignSection.ZMin.Value.Value;

            // An interior point may not pass its neighbours in X. With neighbours at X=2 and X=5,
            // the point stays within [2, 5].
            if (!WaterLinePointSourceObject.OnlyNS)
            {
                EditMinX = this.PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList - 1].X.Value.Value;
                EditMaxX = this.PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList + 1].X.Value.Value;
            }
            else
            {
                // End points get a zero-width X range, so DragOver pins their X and they move only
                // vertically.
                EditMaxX = EditMinX = this.PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList].X.Value.Value;
            }



            // Snapshot and start coordinates are what DragAndDropFinished restores if no drop
            // occurs.
            _pointsBeforeDrag = new List<PointXZ>(PointListForEditFigure);
            _dragStartX = this.PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList].X.Value.Value;
            _dragStartZ = this.PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList].Z.Value.Value;
            _dragDropped = false;

            WaterLinePointSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Runs on every mouse move; it updates the working data and redraws, but registers no
        /// command.
        /// </summary>
        public bool PointHandleForPolyline_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double mouseTempX = e.GetPosition(this._editCanvas).X;
            double mouseTempY = e.GetPosition(this._editCanvas).Y;
            double mouseTempRealX = _geometryInfo.XStoXP(mouseTempX);
            double mouseTempRealZ = _geometryInfo.YStoZP(mouseTempY);
            // Snapping applies unless the modifiers are exactly Control; Ctrl+Shift, for example,
            // still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                mouseTempRealX = GeometryInfo.SnapX(mouseTempRealX);
                mouseTempRealZ = GeometryInfo.SnapZ(mouseTempRealZ);
            }

            EditNewX = mouseTempRealX;
            EditNewZ = mouseTempRealZ;


            // Clamping example: with EditMinX=2 and EditMaxX=5, a mouse X of 7 gives 5. For an end
            // point at X=0, any mouse X gives 0.
            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }


            // With ZMax=0 and ZMin=-20, a snapped Z of 3 becomes 0 and a Z of -25 becomes -20.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }



            // A new object replaces the old one rather than changing it, which keeps
            // _pointsBeforeDrag intact.
            PointListForEditFigure[WaterLinePointSourceObject.IndexInPointList] = new PointXZ(EditNewX, EditNewZ);
            // The transfer object receives a new collection, and ModifyPointList then rebuilds the
            // edit list from it, so both hold the same points.
            WaterLinePointSourceObject.WaterTO.WaterLinePointsTOs = new System.Collections.ObjectModel.ObservableCollection<PointXZ>(PointListForEditFigure);
            ModifyPointList(WaterLinePointSourceObject.WaterTO);

            this.WaterLinePointSourceObject.Handle.CenterP.X.Value = EditNewX;
            this.WaterLinePointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // Redraws so the edit figure and the handles follow the cursor.
            this.Recalculate();
            return true;
        }

        public bool PointHandleForPolyline_Drop(object sender, System.Windows.DragEventArgs e)
        {

            //Command
            _dragDropped = true;
            // Marks the drag as committed before registering the command; DragAndDropFinished runs
            // afterwards and must not roll back.
            CommandManager.RegisterActionRequest(new ModifyWaterTOAction(WaterLinePointSourceObject.WaterTO, Stage));


            return true;
        }

        public bool PointHandleForPolyline_DragAndDropFinished()
        {

            // Without a drop, for example a drag released off target, the transfer object, edit
            // list and handle return to their state before the drag.
            if (!_dragDropped && _pointsBeforeDrag != null)
            {
                // The snapshot's point objects are reused as the restored points.
                WaterLinePointSourceObject.WaterTO.WaterLinePointsTOs = new System.Collections.ObjectModel.ObservableCollection<PointXZ>(_pointsBeforeDrag);
                ModifyPointList(WaterLinePointSourceObject.WaterTO);
                this.WaterLinePointSourceObject.Handle.CenterP.X.Value = _dragStartX;
                this.WaterLinePointSourceObject.Handle.CenterP.Z.Value = _dragStartZ;
            }
            // Clearing the snapshot stops a later finish without a new StartDragInit from rolling
            // back again.
            _pointsBeforeDrag = null;
            WaterLinePointSourceObject.Handle.SetNormalBrush();
            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Metodo per recuperare la lista delle coordinate dei punti da poter passare alla figura in modifica
        /// </summary>
        /// <returns>Lista di punti</returns>
        private List<PointXZ> GetPointList()
        {
            // Each point is cloned with the PointXZ copy constructor, so the returned list shares
            // no objects with _water.
            List<PointXZ> points = new List<PointXZ>();
            foreach (PointXZ item in _water.WaterLinePoints)
            {
                points.Add(new PointXZ(item));
            }
            return points;
        }


        /// <summary>
        /// Metodo per modificare la lista punti della polylinea
        /// </summary>
        /// <param name="waterTO">Water TO</param>
        private void ModifyPointList(WaterTO waterTO)
        {
            // The new list holds the same point objects as the transfer object's collection, not
            // copies.
            PointListForEditFigure = new List<PointXZ>();
            foreach (PointXZ item in waterTO.WaterLinePointsTOs)
            {
                PointListForEditFigure.Add(item);
            }
        }

        /// <summary>
        /// Verifica che i punti che compongono la polilinea non si intersechino (tra loro)
        /// </summary>
        /// <param name="movingPoint">Nuova posizione del punto</param>
        /// <param name="indexInPointList">Indice del punto nella lista</param>
        /// <returns>Vero se la polilinea non si autointerseca</returns>
        private bool IsPointAccettable(PointXZ movingPoint, int indexInPointList)
        {
            // Tests the list as a closed polygon, including the edge from the last point back to
            // the first, with the moving point put in place on a copy. It returns false as soon as
            // two non-adjacent edges intersect.
            bool result = true;

            List<PointXZ> _destPointList = new List<PointXZ>(PointListForEditFigure);
            _destPointList[indexInPointList] = new PointXZ(movingPoint.X.Value.Value, movingPoint.Z.Value.Value);

            // Edge i runs from point i to point i+1, and the last edge wraps to point 0.
            for (int i = 0; i < _destPointList.Count; i++)
            {
                bool intersect = false;
                PointXZ a = _destPointList[i];
                PointXZ b = null;
                if (i + 1 == _destPointList.Count)
                {
                    b = _destPointList[0];
                }
                else
                {
                    b = _destPointList[i + 1];
                }


                // Edge j is compared with edge i unless it is edge i itself.
                for (int j = 0; j < _destPointList.Count; j++)
                {
                    if (j != i)
                    {
                        int nextIndex;
                        int prevIndex;
                        if (j + 1 == _destPointList.Count)
                        {
                            nextIndex = 0;
                        }
                        else
                        {
                            nextIndex = j + 1;
                        }
                        if (j - 1 < 0)
                        {
                            prevIndex = _destPointList.Count - 1;
                        }
                        else
                        {
                            prevIndex = j - 1;
                        }
                        // Skips the two edges next to edge i, which share an end point with it and
                        // would always meet there. With 4 points, edge 0→1 is only tested against
                        // edge 2→3.
                        if (nextIndex != i && prevIndex != i)
                        {
                            PointXZ c = _destPointList[j];
                            PointXZ d = null;
                            if (j + 1 == _destPointList.Count)
                            {
                                d = _destPointList[0];
                            }
                            else
                            {
                                d = _destPointList[j + 1];
                            }


                            // A non-null result means the two segments cross, so the polyline
                            // intersects itself.
                            PointXZ firstIntersection = GeometryUtil.IntersectTwoSegments(a, b, c, d);


                            if (firstIntersection != null)
                            {
                                intersect = true;
                                break;
                            }
                        }
                    }
                }
                if (intersect)
                {
                    result = false;
                    break;
                }
            }


            return result;
        }
    }

    #endregion
}
