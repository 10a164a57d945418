/*
 * Draws one soil layer of a stage on a set of layered WPF canvases and lets the user reshape it by
 * dragging handles. The constructor does four things: it copies the model layer into a transfer
 * object and an editable point list, builds a read-only figure from the model, builds an edit
 * figure from the copy, and attaches point or segment handles according to the layer type. While a
 * handle is dragged, the handlers snap and clamp the pointer position, write it into the transfer
 * object and the point list, and redraw. On drop they register a stratigraphy-list action carrying
 * a clone of the edited layer. Recalculate switches between the view and edit canvases according
 * to the view figure's selection state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Command;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Derives from Canvas, but all drawing goes into five private child canvases that the
    /// constructor adds to the caller's layer canvases, never into this instance's own children.
    /// </summary>
    public class SoilLayerDO : Canvas
    {

        #region FIELDS
        private readonly GeometryInfo _geometryInfo;
        /// <summary>
        /// The external view canvas; its parent Canvas is handed to every DragAndDrop as the
        /// surface the drag runs over.
        /// </summary>
        private readonly Canvas _canvas;

        /// <summary>
        /// The model layer, drawn by the view figure; this class only reads it.
        /// </summary>
        private readonly SoilLayer _soilLayer;
        /// <summary>
        /// Points passed straight to the view figure.
        /// </summary>
        private readonly List<PointXZ> _physicalPoints;
        /// <summary>
        /// Working copy that the edit figure and the handles draw and that the drag handlers mutate
        /// during a drag.
        /// </summary>
        private SoilLayerTO _soilLayerTO;

        /// <summary>
        /// Shows the model layer in the view canvas and writes extra info to the extra-info canvas.
        /// </summary>
        private SoilLayerFigure _viewSoilLayerFigure;
        /// <summary>
        /// Shows the transfer object with PointListForEditFigure in the edit canvas.
        /// </summary>
        private SoilLayerFigure _editSoilLayerFigure;

        /// <summary>
        /// _viewCanvas is always visible; Recalculate shows _sensitiveCanvas only while unselected
        /// and _editCanvas only while selected.
        /// </summary>
        private Canvas _viewCanvas;
        private Canvas _sensitiveCanvas;
        private Canvas _editCanvas;
        private Canvas _overlayedInfoCanvas;
        private Canvas _extraInfoCanvas;

        /// <summary>
        /// Set for polyline and lens layers and null for horizontal ones; the segment handle is the
        /// reverse. Both stay null if no type flag is set.
        /// </summary>
        private List<SoilLayerPointHandle> _pointHandleList;
        private SoilLayerSegmentHandle _segmentHandle;

        /// <summary>
        /// Source object of the drag in progress, stored by a StartDragInit handler and read by the
        /// later callbacks of the same drag.
        /// </summary>
        SoilLayerPointSourceObject SoilLayerPointSourceObject;
        SoilLayerSegmentSourceObject SoilLayerSegmentSourceObject;

        /// <summary>
        /// Drag limits and positions in physical coordinates. The Z limits come from the design
        /// section at drag start; the X limits are set only by the polyline start handler.
        /// </summary>
        double EditMinX;
        double EditMaxX;
        double EditNewX;
        double EditNewZ;
        double EditMinZ;
        double EditMaxZ;
        PointXZ EditStartPoint;
        /// <summary>
        /// Last pointer position computed by a lens drag, kept even when IsPointAccettable rejects
        /// it.
        /// </summary>
        PointXZ EditNewPoint;

        /// <summary>
        /// Set by GetLayerType from the layer type, so at most one of the three is true.
        /// </summary>
        public bool IsHorizontal { get; set; }
        public bool IsPolyline { get; set; }
        public bool IsLens { get; set; }

        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerDO));
        #endregion

        #region IMPLEMENTATION

        #region PROPERTIES
        public Stage Stage { get; set; }
        public DesignSection DesignSection { get; set; }
        /// <summary>
        /// Editable outline of the layer in physical coordinates. The polyline and lens handlers
        /// write into it by index; ModifyPointList then replaces it with a new list rebuilt from
        /// the transfer object.
        /// </summary>
        public List<PointXZ> PointListForEditFigure { get; set; }
        #endregion

        #region CTORS
        /// <summary>
        /// The order of the steps matters. DesignSection must be set before GetPointList and
        /// CreateEditHandler, which read its X and Z limits for horizontal layers, and GetLayerType
        /// must run before CreateEditHandler, which branches on the flags.
        /// </summary>
        public SoilLayerDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage, SoilLayer soilLayer, List<PointXZ> physicalPoints, GraphicOptions graphicOptions)
        {
            _geometryInfo = geometryInfo;
            _canvas = externalViewCanvas;

            _soilLayer = soilLayer;
            _physicalPoints = physicalPoints;
            _soilLayerTO = SoilLayerTO.CreateTO(soilLayer);
            GetLayerType();

            Stage = stage;
            DesignSection = stage.Parent;

            PointListForEditFigure = GetPointList();

            //Create the to Canvas containing all figures.
            _viewCanvas = new Canvas();
            _sensitiveCanvas = new Canvas();
            _editCanvas = new Canvas();
            _overlayedInfoCanvas = new Canvas();
            _extraInfoCanvas = new Canvas();


            // The last flag is false for the view figure and true for the edit figure, which also
            // receives the edit canvas as both of its canvas arguments.
            _viewSoilLayerFigure = new SoilLayerFigure(_geometryInfo, _viewCanvas, _extraInfoCanvas, this, _soilLayer, _physicalPoints, false, graphicOptions);
            _editSoilLayerFigure = new SoilLayerFigure(_geometryInfo, _editCanvas, _editCanvas, this ,_soilLayerTO, PointListForEditFigure, true, graphicOptions);

            // Handles are drawn on the edit canvas, with their overlays on the overlayed-info
            // canvas.
            CreateEditHandler(_geometryInfo, _editCanvas, _overlayedInfoCanvas, _soilLayerTO);

            // Each private canvas becomes a child of the matching external layer, so the caller's
            // order of those layers decides what draws above what.
            externalViewCanvas.Children.Add(_viewCanvas);
            externalSensitiveCanvas.Children.Add(_sensitiveCanvas);
            externalEditCanvas.Children.Add(_editCanvas);
            externalOverlayedInfoCanvas.Children.Add(_overlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(_extraInfoCanvas);

            _viewSoilLayerFigure.CheckSelected();
            _editSoilLayerFigure.CheckSelected();
        }
        #endregion
        /// <summary>
        /// Maps SoilLayerType onto the three flags. A null layer, or a type outside the three
        /// cases, leaves the flags as they are, which is all false on a new instance.
        /// </summary>
        private void GetLayerType()
        {
            if (_soilLayer != null)
            {
                switch (_soilLayer.SoilLayerType)
                {
                    case SoilLayerTypeEnum.HORIZONTAL:
                        IsHorizontal = true;
                        IsPolyline = false;
                        IsLens = false;
                        break;
                    case SoilLayerTypeEnum.POLYLINE:
                        IsHorizontal = false;
                        IsPolyline = true;
                        IsLens = false;
                        break;
                    case SoilLayerTypeEnum.LENS:
                        IsHorizontal = false;
                        IsPolyline = false;
                        IsLens = true;
                        break;
                }
            }
        }
        /// <summary>
        /// Builds the initial editable outline for the layer; any other layer type yields an empty
        /// list.
        /// </summary>
        private List<PointXZ> GetPointList()
        {
            List<PointXZ> returnList = new List<PointXZ>();
            if (_soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS ||
                _soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                // Each entry is built with new PointXZ(point), so the list holds its own instances
                // rather than the model's.
                if (_soilLayer.Points != null)
                {
                    foreach(PointXZ point in _soilLayer.Points)
                    {
                        returnList.Add(new PointXZ(point));
                    }
                }
            }         
            else if (_soilLayer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
            {
                // A horizontal layer without an elevation value yields an empty list.
                if (_soilLayer.HorizontalElevation != null && _soilLayer.HorizontalElevation.Value != null) {

                    // A rectangle from the layer elevation down to ZMin across the section. For
                    // example, XMin -10, XMax 10, elevation -3 and ZMin -20 give (-10,-3),
                    // (10,-3), (10,-20), (-10,-20).
                    returnList.AddRange(
                        new List<PointXZ>
                        {
                                new PointXZ(DesignSection.XMin.Value.Value, _soilLayer.HorizontalElevation.Value.Value),
                                new PointXZ(DesignSection.XMax.Value.Value, _soilLayer.HorizontalElevation.Value.Value),
                                new PointXZ(DesignSection.XMax.Value.Value, DesignSection.ZMin.Value.Value),
                                new PointXZ(DesignSection.XMin.Value.Value, DesignSection.ZMin.Value.Value)
                        }
                    );
                }
            }
            return returnList;

        }
        /// <summary>
        /// Creates the drag handles for the layer type and wires each one to a DragAndDrop. Each
        /// wiring supplies a source object bundling the transfer object and handle, the shape to
        /// grab, the drag surface, the four drag callbacks and a cursor.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SoilLayerTO soilLayerTO)
        {
            // A horizontal layer gets a single segment handle that moves only vertically, as the
            // SizeNS cursor indicates.
            if (IsHorizontal) { 
                _pointHandleList = null;

                Cursor cursor = Cursors.SizeNS;

                // The handle sits at the section's mid X at the layer elevation; for XMin -10 and
                // XMax 10 the midpoint is -10 + 20/2 = 0.
                PointXZ pointP = new PointXZ(
                    DesignSection.XMin.Value.Value + (DesignSection.XMax.Value.Value - DesignSection.XMin.Value.Value) / 2,
                    soilLayerTO.HorizontalElevation.Value.Value);

                _segmentHandle = new SoilLayerSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, pointP, 10, 8, soilLayerTO);
                ParatiePlus.Drawing.Util.DragAndDrop dragAndDrop = new ParatiePlus.Drawing.Util.DragAndDrop();
                dragAndDrop.Init(new SoilLayerSegmentSourceObject(soilLayerTO, _segmentHandle), _segmentHandle.Shape, _canvas.Parent as Canvas,
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFinished,
                    cursor);
            }

            if (IsPolyline)
            {
                _segmentHandle = null;
                _pointHandleList = new List<SoilLayerPointHandle>();
                SoilLayerPointHandle pointHandle = null;

                for (int i = 0; i < PointListForEditFigure.Count; i++)
                {
                    // Index 0 and index Count-3 get vertical-only handles (OnlyNS true). Indices 1
                    // to Count-3 that are not vertical-only get free handles, and the last two
                    // points get none. With 6 points: 0 and 3 move vertically, 1 and 2 move
                    // freely, 4 and 5 stay fixed.
                    if (i == 0 || i + 2 == PointListForEditFigure.Count - 1)
                    {
                        pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, PointListForEditFigure[i], soilLayerTO);
                        _pointHandleList.Add(pointHandle);
                        ParatiePlus.Drawing.Util.DragAndDrop dragAndDrop = new ParatiePlus.Drawing.Util.DragAndDrop();
                        dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, true, pointHandle), pointHandle.Shape, _canvas.Parent as Canvas,
                            PointHandleForPolyline_StartDragInit,
                            PointHandleForPolyline_DragOver,
                            PointHandleForPolyline_Drop,
                            PointHandleForPolyline_DragAndDropFinished,
                            Cursors.SizeNS);
                    }
                    else if (i < PointListForEditFigure.Count - 2)
                    {
                        // Free handles record their index so the drag handlers can read the
                        // neighbouring points' X as limits.
                        pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, PointListForEditFigure[i], soilLayerTO);
                        _pointHandleList.Add(pointHandle);
                        ParatiePlus.Drawing.Util.DragAndDrop dragAndDrop = new ParatiePlus.Drawing.Util.DragAndDrop();
                        dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, false, pointHandle), pointHandle.Shape, _canvas.Parent as Canvas,
                            PointHandleForPolyline_StartDragInit,
                            PointHandleForPolyline_DragOver,
                            PointHandleForPolyline_Drop,
                            PointHandleForPolyline_DragAndDropFinished,
                            Cursors.SizeAll);
                    }
                }
            }

            // Every lens vertex gets a free handle, with i tracking its index in
            // PointListForEditFigure.
            if (IsLens)
            {
                _segmentHandle = null;
                _pointHandleList = new List<SoilLayerPointHandle>();
                SoilLayerPointHandle pointHandle = null;
                int i = 0;

                foreach (PointXZ pointXZ in PointListForEditFigure)
                {

                    pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, pointXZ, soilLayerTO);
                    _pointHandleList.Add(pointHandle);
                    ParatiePlus.Drawing.Util.DragAndDrop dragAndDrop = new ParatiePlus.Drawing.Util.DragAndDrop();
                    dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, false, pointHandle), pointHandle.Shape, _canvas.Parent as Canvas,
                        PointHandleForLens_StartDragInit,
                        PointHandleForLens_DragOver,
                        PointHandleForLens_Drop,
                        PointHandleForLens_DragAndDropFinished,
                        Cursors.SizeAll);
                    i++;

                }
            }

        }
        /// <summary>
        /// Redraws both figures and shows the canvases matching the selection state.
        /// </summary>
        public void Recalculate()
        {
            // When unselected, the edit canvas is hidden and the sensitive canvas is shown, and
            // the handles are not recalculated.
            if (_viewSoilLayerFigure.Selected == false)
            {
                _viewCanvas.Visibility = Visibility.Visible;
                _sensitiveCanvas.Visibility = Visibility.Visible;
                _editCanvas.Visibility = Visibility.Hidden;

                _viewSoilLayerFigure?.Recalculate();
                _editSoilLayerFigure?.Recalculate();
            }
            else
            {
                // When selected, the sensitive canvas is hidden and the edit canvas and handles
                // are shown and refreshed.
                _viewCanvas.Visibility = Visibility.Visible;
                _sensitiveCanvas.Visibility = Visibility.Hidden;
                _editCanvas.Visibility = Visibility.Visible;
    
                _viewSoilLayerFigure?.Recalculate();
                _editSoilLayerFigure?.Recalculate();

                if (_pointHandleList != null) {
                    foreach (SoilLayerPointHandle soilLayerPointHandle in _pointHandleList)
                    {
                        soilLayerPointHandle.Recalculate();
                    }
                }
                

                _segmentHandle?.Recalculate();
            }
        }
        #endregion

        /// <summary>
        /// Cleans up and destroys the SoilLayerDO.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // The private sensitive canvas is detached from the given canvas only when a view
            // figure exists; the other private canvases are left in their parents.
            if (_viewSoilLayerFigure != null)
            {
                sensitiveCanvas.Children.Remove(_sensitiveCanvas);
                _viewSoilLayerFigure.Destroy();
            }
            if (_editSoilLayerFigure != null)
                _editSoilLayerFigure.Destroy();

            if (_pointHandleList != null)
            {
                foreach (SoilLayerPointHandle soilLayerPointHandle in _pointHandleList)
                {
                    soilLayerPointHandle.Destroy();
                }
            }

            if(_segmentHandle != null)
                _segmentHandle.Destroy();
        }
        /// <summary>
        /// Starts a horizontal-layer drag by storing the source object, taking the Z limits from
        /// the design section and switching the handle to its drag brush.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SoilLayerSegmentSourceObject = dragSourceObject as SoilLayerSegmentSourceObject;

            EditStartPoint = _geometryInfo.PointStoPointXZP(e.GetPosition(_editCanvas));

            EditMaxZ = DesignSection.ZMax.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;

            SoilLayerSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }
        /// <summary>
        /// Moves a horizontal layer to the pointer's elevation. Holding Control alone skips
        /// snapping.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double mouseY = e.GetPosition(_editCanvas).Y;

            double yToZ = _geometryInfo.YStoZP(mouseY);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                yToZ = GeometryInfo.SnapZ(yToZ);
            }

            EditNewZ = yToZ;

            // The elevation is clamped to the section's Z range. For example, with ZMin -20 and
            // ZMax 0, a pointer at 2.3 gives 0.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            // The new elevation goes into the transfer object and handle; ModifyPointList then
            // rebuilds the rectangle from it before the redraw.
            SoilLayerSegmentSourceObject.SoilLayerTO.HorizontalElevation = new PhysicalLength(EditNewZ);
            SoilLayerSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            _segmentHandle.CenterP.Z.Value = EditNewZ;
            ModifyPointList(SoilLayerSegmentSourceObject.SoilLayerTO);
            Recalculate();

            return true;
        }
        /// <summary>
        /// Commits a horizontal drag by registering a ModifyStratigrafyListAction over all
        /// stratigraphies, with this layer replaced.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {

            // Rebuilds transfer objects from the model. IndexOf then finds the stratigraphy and
            // the layer by the transfer types' equality, so a failed match yields -1 and the
            // indexers below throw.
            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO strat = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerSegmentSourceObject.SoilLayerTO));
            int indexStrat = stratigraphyTOList.IndexOf(strat);
            int indexLayer = strat.SoilLayerTOs.IndexOf(SoilLayerSegmentSourceObject.SoilLayerTO);
            // A clone of the edited transfer object takes the layer's place in its stratigraphy.
            strat.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerSegmentSourceObject.SoilLayerTO);

            stratigraphyTOList[indexStrat] = strat;

            ParatiePlus.Command.CommandManager.RegisterActionRequest(
                new ModifyStratigrafyListAction(new ObservableCollection<StratigraphyTO>(stratigraphyTOList), true)
            );

            return true;
        }
        /// <summary>
        /// Restores the normal brush and redraws once the drag ends, whether or not it was dropped.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            SoilLayerSegmentSourceObject.Handle.SetNormalBrush();

            Recalculate();

            return true;
        }

        /// <summary>
        /// Starts a polyline vertex drag by fixing the Z limits to the section and the X limits to
        /// the vertex's neighbours.
        /// </summary>
        public bool PointHandleForPolyline_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SoilLayerPointSourceObject = dragSourceObject as SoilLayerPointSourceObject;

            EditMaxZ = DesignSection.ZMax.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;

            // A free vertex may move between its neighbours' X. For example, neighbours at X 2 and
            // 6 confine it to [2, 6]. A vertical-only vertex gets equal minimum and maximum, which
            // pins its X.
            if (!SoilLayerPointSourceObject.OnlyNS)
            {
                EditMinX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList - 1].X.Value.Value;
                EditMaxX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList + 1].X.Value.Value;
            }
            else
            {
                EditMaxX = EditMinX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList].X.Value.Value;
            }

            SoilLayerPointSourceObject.Handle.SetDragBrush();

            return true;
        }
        /// <summary>
        /// Moves a polyline vertex: it snaps unless Control alone is held, clamps X and Z to the
        /// limits set at drag start, then stores and redraws.
        /// </summary>
        public bool PointHandleForPolyline_DragOver(object sender, DragEventArgs e)
        {
            double mouseX = e.GetPosition(_editCanvas).X;
            double mouseY = e.GetPosition(_editCanvas).Y;

            double xToX = _geometryInfo.XStoXP(mouseX);
            double yToZ = _geometryInfo.YStoZP(mouseY);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xToX = GeometryInfo.SnapX(xToX);
                yToZ = GeometryInfo.SnapZ(yToZ);
            }

            EditNewX = xToX;
            EditNewZ = yToZ;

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

            // The vertex is replaced in the list and the transfer object takes a new collection of
            // the list. ModifyPointList then rebuilds the list from that collection, so the two
            // end up with the same entries.
            PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList] = new PointXZ(EditNewX, EditNewZ);
            SoilLayerPointSourceObject.SoilLayerTO.PointTOs = new ObservableCollection<PointXZ>(PointListForEditFigure);
            ModifyPointList(SoilLayerPointSourceObject.SoilLayerTO);
            SoilLayerPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            SoilLayerPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            Recalculate();

            return true;
        }

        /// <summary>
        /// Commits a polyline drag just as the segment drop does. It then calls CutLayers for the
        /// stage and, if SoilAnalyzer reports the top line above the stratigraphy, lists each
        /// affected design section and stage in a message box.
        /// </summary>
        public bool PointHandleForPolyline_Drop(object sender, DragEventArgs e)
        {
            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO strat = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerPointSourceObject.SoilLayerTO));
            int indexStrat = stratigraphyTOList.IndexOf(strat);
            int indexLayer = strat.SoilLayerTOs.IndexOf(SoilLayerPointSourceObject.SoilLayerTO);
            strat.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerPointSourceObject.SoilLayerTO);

            stratigraphyTOList[indexStrat] = strat;

            ParatiePlus.Command.CommandManager.RegisterActionRequest(
                new ModifyStratigrafyListAction(new ObservableCollection<StratigraphyTO>(stratigraphyTOList), true)
            );

            ServiceLocator.MainModelService.CutLayers(Stage);
            List<Stage> stageWithErrors = new List<Stage>();
            if (SoilAnalyzer.IsTopLineAboveStratigraphy(ServiceLocator.MainModelService.GetProject(), ref stageWithErrors))
            {
                string auxStr = "Top line is above soils in:\r\n";
                foreach (Stage s in stageWithErrors)
                {
                    auxStr += "Design Section:" + s.Parent.Name + " Stage: " + s.Name + "\r\n";
                }
                MessageBox.Show(auxStr);
            }

            return true;
        }
        public bool PointHandleForPolyline_DragAndDropFinished()
        {
            SoilLayerPointSourceObject.Handle.SetNormalBrush();

            Recalculate();

            return true;
        }

        /// <summary>
        /// Starts a lens vertex drag; no X or Z limits are set, since the lens handler checks each
        /// position instead.
        /// </summary>
        public bool PointHandleForLens_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            
            SoilLayerPointSourceObject = dragSourceObject as SoilLayerPointSourceObject;

            SoilLayerPointSourceObject.Handle.SetDragBrush();

            return true;
        }
        /// <summary>
        /// Moves a lens vertex to the snapped pointer position only when IsPointAccettable approves
        /// it. A rejected position leaves the vertex and handle where they were, but the figures
        /// are still redrawn.
        /// </summary>
        public bool PointHandleForLens_DragOver(object sender, DragEventArgs e)
        {
            Point auxPoint = e.GetPosition(_editCanvas);
            PointXZ auxPointXZ = _geometryInfo.PointStoPointXZP(auxPoint);


            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                auxPointXZ.X.Value = GeometryInfo.SnapX(auxPointXZ.X.Value.Value);
                auxPointXZ.Z.Value = GeometryInfo.SnapZ(auxPointXZ.Z.Value.Value);
            }

            EditNewPoint = auxPointXZ;

            if (IsPointAccettable(EditNewPoint, SoilLayerPointSourceObject.IndexInPointList))
            {
                PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList] = new PointXZ(EditNewPoint);
                SoilLayerPointSourceObject.SoilLayerTO.PointTOs = new ObservableCollection<PointXZ>(PointListForEditFigure);
                ModifyPointList(SoilLayerPointSourceObject.SoilLayerTO);
                SoilLayerPointSourceObject.Handle.CenterP = EditNewPoint;
            }

            Recalculate();

            return true;
        }

        /// <summary>
        /// Commits a lens drag with the same action, layer cutting and top-line check as the
        /// polyline drop.
        /// </summary>
        public bool PointHandleForLens_Drop(object sender, DragEventArgs e)
        {

            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO strat = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerPointSourceObject.SoilLayerTO));
            int indexStrat = stratigraphyTOList.IndexOf(strat);
            int indexLayer = strat.SoilLayerTOs.IndexOf(SoilLayerPointSourceObject.SoilLayerTO);
            strat.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerPointSourceObject.SoilLayerTO);

            stratigraphyTOList[indexStrat] = strat;

            ParatiePlus.Command.CommandManager.RegisterActionRequest(
                new ModifyStratigrafyListAction(new ObservableCollection<StratigraphyTO>(stratigraphyTOList), true)
            );

            ServiceLocator.MainModelService.CutLayers(Stage);
            List<Stage> stageWithErrors = new List<Stage>();
            if (SoilAnalyzer.IsTopLineAboveStratigraphy(ServiceLocator.MainModelService.GetProject(), ref stageWithErrors))
            {
                string auxStr = "Top line is above soils in:\r\n";
                foreach (Stage s in stageWithErrors)
                {
                    auxStr += "Design Section:" + s.Parent.Name + " Stage: " + s.Name + "\r\n";
                }
                MessageBox.Show(auxStr);
            }

            return true;
        }
        public bool PointHandleForLens_DragAndDropFinished()
        {
            SoilLayerPointSourceObject.Handle.SetNormalBrush();

            Recalculate();

            return true;
        }

        /// <summary>
        /// Rebuilds PointListForEditFigure from the transfer object. A horizontal layer uses the
        /// four-corner rectangle at its elevation; polyline and lens layers use PointTOs, adding
        /// the same point instances to a new list.
        /// </summary>
        private void ModifyPointList(SoilLayerTO soilLayerTO) 
        {
            if (IsHorizontal)
            {
                PointListForEditFigure = new List<PointXZ>() {
                    new PointXZ(DesignSection.XMin.Value.Value, soilLayerTO.HorizontalElevation.Value.Value),
                    new PointXZ(DesignSection.XMax.Value.Value, soilLayerTO.HorizontalElevation.Value.Value),
                    new PointXZ(DesignSection.XMax.Value.Value, DesignSection.ZMin.Value.Value),
                    new PointXZ(DesignSection.XMin.Value.Value, DesignSection.ZMin.Value.Value),
                };

            }
            if (IsLens || IsPolyline) {
                PointListForEditFigure = new List<PointXZ>();
                foreach (PointXZ pointXZ in soilLayerTO.PointTOs)
                {
                    PointListForEditFigure.Add(pointXZ);
                }
            }
        }
        /// <summary>
        /// Accepts a lens vertex position unless it lies near an enabled wall axis or makes the
        /// closed outline cross itself. The check runs on a copy of the list with the moved point
        /// substituted.
        /// </summary>
        private bool IsPointAccettable(PointXZ movingPoint, int indexInPointList)
        {
            bool returnBool = true;
            
            if (CheckIfPointIsOnWallAxis(movingPoint))
                return false;

            List<PointXZ> auxList = new List<PointXZ>(PointListForEditFigure);
            auxList[indexInPointList] = new PointXZ(movingPoint.X.Value.Value, movingPoint.Z.Value.Value);


            // Edge i runs from point i to point i+1, with the last edge wrapping back to point 0,
            // so the outline is treated as closed.
            for (int i = 0; i < auxList.Count; i++)
            {
                bool isIntersect = false; 
                PointXZ segmentP0 = auxList[i];
                PointXZ segmentP1 = null;
                if (i + 1 == auxList.Count)
                {
                    segmentP1 = auxList[0];
                }
                else {
                    segmentP1 = auxList[i + 1];
                }

                for (int j = 0; j < auxList.Count; j++)
                {
                    if (j != i)
                    {
                        //next and prev segments not to check
                        int next;
                        int prev;
                        if (j + 1 == auxList.Count)
                        {
                            next = 0;
                        }
                        else
                        {
                            next = j + 1;
                        }

                        if (j - 1 < 0)
                        {
                            prev = auxList.Count - 1;
                        }
                        else {
                            prev = j - 1;
                        }

                        // Edges that share a vertex with edge i are skipped, because they always
                        // touch it. With 4 points, edge 0 (p0-p1) is tested only against edge 2
                        // (p2-p3); with 3 points every edge is adjacent, so only the wall check
                        // can reject.
                        if (next != i && prev != i)
                        {
                            PointXZ auxSegmentP0 = auxList[j];
                            PointXZ auxSegmentP1 = null;
                            if (j + 1 == auxList.Count)
                            {
                                auxSegmentP1 = auxList[0];
                            }
                            else
                            {
                                auxSegmentP1 = auxList[j + 1];
                            }

                            // Any non-null intersection of two non-adjacent edges rejects the
                            // position.
                            if (GeometryUtil.IntersectTwoSegments(segmentP0, segmentP1, auxSegmentP0, auxSegmentP1) != null) {
                                isIntersect = true;
                                break;
                            }
                        }

                    }
                }

                if (isIntersect) {
                    returnBool = false;
                    break;
                }
            }

            return returnBool;
        }
        /// <summary>
        /// Tells whether X falls within a small band around the X of an enabled left or right wall
        /// in the current design section. Z is ignored.
        /// </summary>
        private bool CheckIfPointIsOnWallAxis(PointXZ pointXZ) {

            bool returnBool = false;

            // The band half-width is 0.01 in the M_KN_S_K system, converted to the project's unit
            // system.
            PhysicalLength physicalLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            bool isLeftWallEnabled = designSection.WallLeft != null && designSection.WallLeft.IsEnabled ? true : false;
            bool isRightWallEnabled = designSection.WallRight != null && designSection.WallRight.IsEnabled ? true : false;


            // The two tests together cover the range (wallX - tol, wallX + tol]. For a wall at X 5
            // with tol 0.01, X values above 4.99 up to 5.01 count as on the axis.
            if (isLeftWallEnabled)
            {
                if (pointXZ.X.Value.Value > designSection.WallLeft.X.Value.Value - physicalLength)
                {
                    if (pointXZ.X.Value.Value <= designSection.WallLeft.X.Value.Value)
                    {
                        return true;
                    }
                }

                if (pointXZ.X.Value.Value > designSection.WallLeft.X.Value.Value)
                {
                    if (pointXZ.X.Value.Value <= designSection.WallLeft.X.Value.Value + physicalLength)
                    {
                        return true;
                    }
                }
            }

            if (isRightWallEnabled)
            {
                if (pointXZ.X.Value.Value > designSection.WallRight.X.Value.Value - physicalLength)
                {
                    if (pointXZ.X.Value.Value <= designSection.WallRight.X.Value.Value)
                    {
                        return true;
                    }
                }

                if (pointXZ.X.Value.Value > designSection.WallRight.X.Value.Value)
                {
                    if (pointXZ.X.Value.Value <= designSection.WallRight.X.Value.Value + physicalLength)
                    {
                        return true;
                    }
                }
            }
                return returnBool;
        }
    }
}
