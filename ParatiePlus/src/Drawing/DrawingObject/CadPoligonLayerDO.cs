/*
 * Lets the user reshape one soil layer of the current stage's design section by dragging point
 * handles on WPF canvases. The constructor turns the layer into an edit point list: polyline and
 * lens points as stored, a horizontal layer as a four-corner rectangle. It then builds a figure
 * and one handle per editable point, and hooks each handle to a DragAndDrop with four callbacks.
 * While dragging, the callbacks convert the pointer to physical coordinates, snap unless Ctrl is
 * held, constrain the point and write it into PointListForEditFigure and the layer TO. On drop,
 * the edited TO goes into a fresh stratigraphy list that is submitted as a
 * ModifyStratigrafyListAction. The source object and Edit* bounds set by a drag's StartDragInit
 * are read by its later callbacks, so that callback must run first.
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
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Derives from Canvas, but the constructor attaches its five private canvases to the canvases
    /// passed in rather than drawing on itself.
    /// </summary>
    public class CadPoligonLayerDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CadPoligonLayerDO));
        // indici di conversione tra coordinate schermo e coordinate fisiche
        private readonly GeometryInfo _geometryInfo;
        // canvas di visualizzazione
        private readonly Canvas _canvas; //nonn owned;canvas must be created by the caller, we have to use it as it is.
        // rappresentazione interna del modello fisico
        private readonly SoilLayer _soilLayer;
        // lista dei punti fisici di base
        private readonly List<PointXZ> _physicalPoints;

        /// <summary>
        /// Transfer object built from _soilLayer in the constructor and shared with the figure and
        /// every handle; drag callbacks edit it through their source objects.
        /// </summary>
        private SoilLayerTO _soilLayerTO;
        private CadPoligonLayerFigure _editSoilLayerFigure;

        // canvas di supporto per il rendering e per la gestione degli eventi della figura
        private Canvas _viewCanvas;
        private Canvas _sensitiveCanvas;
        private Canvas _editCanvas;
        private Canvas _overlayedInfoCanvas;
        private Canvas _extraInfoCanvas;

        /// <summary>
        /// One handle per editable point, built in CreateEditHandler and released by Destroy.
        /// </summary>
        private List<SoilLayerPointHandle> _pointHandleList;
        /// <summary>
        /// Set to null for both polyline and lens layers in CreateEditHandler.
        /// </summary>
        private SoilLayerSegmentHandle _segmentHandle;

        //quote minime e massime dei bordi dove può arrivare lo spezzato
        private double EditMinX;
        private double EditMaxX;
        /// <summary>
        /// Last clamped physical position computed by a DragOver callback.
        /// </summary>
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        /// <summary>
        /// Physical point under the cursor when a segment drag starts.
        /// </summary>
        private PointXZ EditStartPoint;
        private PointXZ EditNewPoint;

        /// <summary>
        /// Drag source of the drag in progress, stored by the matching StartDragInit and read by
        /// the DragOver, Drop and Finished callbacks that follow.
        /// </summary>
        SoilLayerPointSourceObject SoilLayerPointSourceObject;
        SoilLayerSegmentSourceObject SoilLayerSegmentSourceObject;

        public bool IsPolyline { get; set; }
        public bool IsLens { get; set; }
        public Stage Stage { get; set; }
        public DesignSection DesignSection { get; set; }
        /// <summary>
        /// Points the figure and handles were built from, indexed by IndexInPointList. A lens drag
        /// updates it in place; a polyline drag replaces it with a new list rebuilt from the TO's
        /// PointTOs.
        /// </summary>
        public List<PointXZ> PointListForEditFigure { get; set; }

        #region Construction and Finalization
        public CadPoligonLayerDO(GeometryInfo geometryInfo,
                                 Canvas externalViewCanvas,
                                 Canvas externalSensitiveCanvas,
                                 Canvas externalEditCanvas,
                                 Canvas externalOverlayedInfoCanvas,
                                 Canvas externalExtraInfoCanvas,
                                 SoilLayer soilLayer,
                                 List<PointXZ> physicalPoints)
        {
            _geometryInfo = geometryInfo;
            _canvas = externalViewCanvas;
            _soilLayer = soilLayer;
            _physicalPoints = physicalPoints;
            // The TO must exist before the figure and handles are created, since both receive it.
            _soilLayerTO= SoilLayerTO.CreateTO(soilLayer);
            GetLayerType();
            Stage = ServiceLocator.ApplicationService.CurrentStage;
            // DesignSection must be set before GetPointList runs, because the horizontal branch
            // reads XMin, XMax and ZMin from it.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            PointListForEditFigure = GetPointList();


            _viewCanvas = new Canvas();
            _sensitiveCanvas = new Canvas();
            _editCanvas = new Canvas();
            _overlayedInfoCanvas = new Canvas();
            _extraInfoCanvas = new Canvas();

            // The figure gets _editCanvas for both of its canvas arguments, plus this object and
            // the point list built above.
            _editSoilLayerFigure = new CadPoligonLayerFigure(_geometryInfo, _editCanvas, _editCanvas,this,_soilLayerTO,PointListForEditFigure, true);
            // Runs after GetLayerType and GetPointList, because it reads both the type flags and
            // PointListForEditFigure.
            CreateEditHandler(_geometryInfo, _editCanvas, _overlayedInfoCanvas, _soilLayerTO);

            // aggiunge al Canvas esterno il canvas prodotto
            externalViewCanvas.Children.Add(_viewCanvas);
            externalSensitiveCanvas.Children.Add(_sensitiveCanvas);
            externalEditCanvas.Children.Add(_editCanvas);
            externalOverlayedInfoCanvas.Children.Add(_overlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(_extraInfoCanvas);
            // Called only after all five canvases have been added to the external ones.
            _editSoilLayerFigure.CheckSelected();
        }

        /// <summary>
        /// Sets IsPolyline or IsLens from the layer type, before the handles are created.
        /// </summary>
        private void GetLayerType()
        {
            // At most one flag is set per call; any other layer type, or a null layer, leaves both
            // flags false, and then no handles are created.
            if (_soilLayer != null && _soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                IsPolyline = true;
                return;
            }
            if (_soilLayer != null && _soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS)
            {
                IsLens = true;
                return;
            }
        }

        /// <summary>
        /// Builds the edit point list; a layer type or state not matched below yields an empty
        /// list.
        /// </summary>
        private List<PointXZ> GetPointList()
        {
            List<PointXZ> pointList = new List<PointXZ>();

            if ((_soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS ||
                _soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE) &&
                _soilLayer.Points != null)
            {
                foreach (var point in _soilLayer.Points)
                {
                    // Each point is wrapped in a new PointXZ, so the list holds its own entries
                    // rather than the model's point objects.
                    pointList.Add(new PointXZ(point));
                }
                return pointList;
            }

            if (_soilLayer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL && _soilLayer.HorizontalElevation != null)
            {
                if (_soilLayer.HorizontalElevation.Value != null)
                {
                    // Rectangle from the layer elevation down to the section bottom across the
                    // full width. With XMin 0, XMax 20, ZMin -30 and elevation -5 it gives (0,-5),
                    // (20,-5), (20,-30), (0,-30).
                    pointList.AddRange(new List<PointXZ> {new PointXZ(DesignSection.XMin.Value,_soilLayer.HorizontalElevation.Value),
                                                          new PointXZ(DesignSection.XMax.Value, _soilLayer.HorizontalElevation.Value),
                                                          new PointXZ(DesignSection.XMax.Value, DesignSection.ZMin.Value),
                                                          new PointXZ(DesignSection.XMin.Value, DesignSection.ZMin.Value)});
                }
            }
            return pointList;
        }

        /// <summary>
        /// For a polyline, the first point and the point at Count-3 get vertical-only handles, and
        /// the points between them get free handles. The last two points get none: with 6 points,
        /// index 0 and 3 are end handles, 1 and 2 are free, and 4 and 5 have no handle. For a lens,
        /// every point gets a free handle.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo,
                                       Canvas canvas,
                                       Canvas overlayedInfoCanvas,
                                       SoilLayerTO soilLayerTO)
        {
            if (IsPolyline)
            {
                _segmentHandle = null;
                _pointHandleList = new List<SoilLayerPointHandle>();
                SoilLayerPointHandle pointHandle = null;
                for (int i = 0; i < PointListForEditFigure.Count; i++)
                {
                    //prima punti di estremità
                    if (i == 0 || i + 2 == PointListForEditFigure.Count - 1)
                    {
                        pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, PointListForEditFigure[i], soilLayerTO);
                        _pointHandleList.Add(pointHandle);

                        DragAndDrop dragAndDrop = new DragAndDrop();
                        // The drop target is the parent of the external view canvas, cast to
                        // Canvas. The source object's third argument, true here, pins X in
                        // PointHandleForPolyline_StartDragInit.
                        dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, true, pointHandle),
                                         pointHandle.Shape,
                                         (_canvas.Parent as Canvas),
                                         PointHandleForPolyline_StartDragInit,
                                         PointHandleForPolyline_DragOver,
                                         PointHandleForPolyline_Drop,
                                         PointHandleForPolyline_DragAndDropFinished,
                                         Cursors.SizeNS);
                    }
                    //punti centrali
                    else if (i < PointListForEditFigure.Count - 2)
                    {
                        // Middle handle; with false as the third source argument, its X may move
                        // between its neighbours.
                        pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, PointListForEditFigure[i], soilLayerTO);
                        _pointHandleList.Add(pointHandle);

                        DragAndDrop dragAndDrop = new DragAndDrop();
                        dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, false, pointHandle),
                                         pointHandle.Shape,
                                         (_canvas.Parent as Canvas),
                                         PointHandleForPolyline_StartDragInit,
                                         PointHandleForPolyline_DragOver,
                                         PointHandleForPolyline_Drop,
                                         PointHandleForPolyline_DragAndDropFinished,
                                         Cursors.SizeAll);
                    }
                    //il segmento tra 2 punti non si può editare
                }

            }
            // Checked separately from IsPolyline, so a layer flagged as both would get only the
            // lens handles, which overwrite the list.
            if (IsLens)
            {
                _segmentHandle = null;
                _pointHandleList = new List<SoilLayerPointHandle>();

                SoilLayerPointHandle pointHandle = null;
                int i = 0;
                foreach (var point in PointListForEditFigure)
                {
                    pointHandle = new SoilLayerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, point, soilLayerTO);
                    _pointHandleList.Add(pointHandle);

                    DragAndDrop dragAndDrop = new DragAndDrop();
                    // i tracks the point's position, so IndexInPointList matches its index in
                    // PointListForEditFigure.
                    dragAndDrop.Init(new SoilLayerPointSourceObject(soilLayerTO, i, false, pointHandle),
                                     pointHandle.Shape,
                                     (_canvas.Parent as Canvas),
                                     PointHandleForLens_StartDragInit,
                                     PointHandleForLens_DragOver,
                                     PointHandleForLens_Drop,
                                     PointHandleForLens_DragAndDropFinished,
                                     Cursors.SizeAll);
                    i++;
                }
            }
        }

        public void Recalculate()
        {

        }

        // elimina gli handle dell'oggetto
        public void Destroy(Canvas sensitiveCanvas)
        {
            // Both checks cover the case where CreateEditHandler created nothing for this layer
            // type.
            if (_pointHandleList != null)
                foreach (var pointHandle in _pointHandleList)
                    pointHandle.Destroy();

            if (_segmentHandle != null)
                _segmentHandle.Destroy();
        }

        #endregion


        #region Handle GestionTrascinamentoHandle
        //Editing
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // The Z limits for the whole drag are the design section's ZMin and ZMax, read once
            // here.
            SoilLayerSegmentSourceObject = dragSourceObject as SoilLayerSegmentSourceObject;
            EditStartPoint = _geometryInfo.PointStoPointXZP(e.GetPosition(_editCanvas));

            EditMaxZ = DesignSection.ZMax.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;
            SoilLayerSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            //calcolo la posizione puntata dalla figura
            double YReal = e.GetPosition(_editCanvas).Y;
            // con lo stratigrafyInfo dò la fisica al mio puntatore
            double zNew = _geometryInfo.YStoZP(YReal);
            // Snapping is skipped only when Ctrl is the sole modifier held; Ctrl+Shift still
            // snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                zNew = GeometryInfo.SnapZ(zNew);
            }
            EditNewZ = zNew;
            //controllo dove può muoversi l'handle
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            //aggiorno la quota nel soilLayerTO
            SoilLayerSegmentSourceObject.SoilLayerTO.HorizontalElevation = new PhysicalLength(EditNewZ);

            //aggiorno la posizione del suo centro

            SoilLayerSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // The same Z is also written to the handle stored in _segmentHandle.
            _segmentHandle.CenterP.Z.Value = EditNewZ;
            // ModifyPointList rebuilds the list only for polyline layers.
            ModifyPointList(SoilLayerSegmentSourceObject.SoilLayerTO);

            Recalculate();

            return true;
        }

        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Rebuilds TOs for all stratigraphies, finds the one holding the edited layer by
            // IndexOf and puts a clone of the edited TO in that layer's slot. The whole list is
            // then submitted as one action, so the model is changed through the command manager
            // rather than directly.
            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerSegmentSourceObject.SoilLayerTO));
            int index = stratigraphyTOList.IndexOf(stratigraphyTO);
            int indexLayer = stratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerSegmentSourceObject.SoilLayerTO);
            stratigraphyTO.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerSegmentSourceObject.SoilLayerTO);
            stratigraphyTOList[index] = stratigraphyTO;
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyStratigrafyListAction(new System.Collections.ObjectModel.ObservableCollection<StratigraphyTO>(stratigraphyTOList), true));

            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            SoilLayerSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();

            return true;
        }

        //Drag and drop Point For Polyline
        public bool PointHandleForPolyline_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // Z is limited to the design section's vertical range for every handle.
            SoilLayerPointSourceObject = dragSourceObject as SoilLayerPointSourceObject;
            EditMaxZ = DesignSection.ZMax.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;
            if (!SoilLayerPointSourceObject.OnlyNS)
            {
                // A free middle point is bounded in X by its neighbours, so points cannot swap
                // order along X. Index-1 and Index+1 exist because middle handles sit strictly
                // between index 0 and Count-3.
                EditMinX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList - 1].X.Value.Value;
                EditMaxX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList + 1].X.Value.Value;
            }
            else
            {
                // End handles have min and max X both equal to their current X, which turns the X
                // clamp in DragOver into a pin.
                EditMaxX = EditMinX = PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList].X.Value.Value;
            }

            SoilLayerPointSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool PointHandleForPolyline_DragOver(object sender, DragEventArgs e)
        {
            // calcolo la posizione puntata dalla figura
            double XReal = e.GetPosition(_editCanvas).X;
            double YReal = e.GetPosition(_editCanvas).Y;

            // con lo stratigrafyInfo dò la fisica al mio puntatore
            double xNew = _geometryInfo.XStoXP(XReal);
            double zNew = _geometryInfo.YStoZP(YReal);

            //SNAP
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // Same rule as the segment drag: only Ctrl on its own disables snapping.
                xNew = GeometryInfo.SnapX(xNew);
                zNew = GeometryInfo.SnapZ(zNew);
            }

            EditNewX = xNew;
            EditNewZ = zNew;

            //controllo dove può muoversi l'handle
            if (EditNewX < EditMinX)
            {
                // With neighbours at X 2 and 8, a pointer at X 10 stores X 8 and a pointer at X 1
                // stores X 2.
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

            // A new PointXZ replaces the entry rather than editing the old object.
            PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList] = new PointXZ(EditNewX, EditNewZ);
            // The TO gets a new collection copied from the list. ModifyPointList then swaps
            // PointListForEditFigure for a list rebuilt from that collection.
            SoilLayerPointSourceObject.SoilLayerTO.PointTOs = new System.Collections.ObjectModel.ObservableCollection<PointXZ>(PointListForEditFigure);
            ModifyPointList(SoilLayerPointSourceObject.SoilLayerTO);
            //aggiorno il centro dell'handle
            SoilLayerPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            SoilLayerPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;


            Recalculate();

            return true;
        }

        public bool PointHandleForPolyline_Drop(object sender, DragEventArgs e)
        {
            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerPointSourceObject.SoilLayerTO));
            int index = stratigraphyTOList.IndexOf(stratigraphyTO);
            int indexLayer = stratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerPointSourceObject.SoilLayerTO);
            stratigraphyTO.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerPointSourceObject.SoilLayerTO);
            stratigraphyTOList[index] = stratigraphyTO;
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyStratigrafyListAction(new System.Collections.ObjectModel.ObservableCollection<StratigraphyTO>(stratigraphyTOList), true));

            // After the stratigraphy change is registered, the layers of the current Stage are
            // cut.
            ServiceLocator.MainModelService.CutLayers(Stage);
            List<Stage> borderStageList = new List<Stage>();
            // The analyzer fills borderStageList through the ref argument; the message lists each
            // stage it returned with its design section's name.
            if (SoilAnalyzer.IsTopLineAboveStratigraphy(ServiceLocator.MainModelService.GetProject(), ref borderStageList))
            {
                string s = "Top line is above soils in:\r\n";
                foreach (var stage in borderStageList)
                {
                    s = s + "Design Section:" + stage.Parent.Name + " Stage: " + stage.Name + "\r\n";
                }
                // The warning is shown only for information; the change has already been
                // registered and Drop still returns true.
                MessageBox.Show(s);
            }
            return true;
        }

        public bool PointHandleForPolyline_DragAndDropFinished()
        {
            SoilLayerPointSourceObject.Handle.SetNormalBrush();
            Recalculate();

            return true;
        }

        //Drag and drop Point For lens
        public bool PointHandleForLens_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // No bounds are set for lens points; each move is checked instead by IsPointAccettable
            // in DragOver.
            SoilLayerPointSourceObject = dragSourceObject as SoilLayerPointSourceObject;
            SoilLayerPointSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool PointHandleForLens_DragOver(object sender, DragEventArgs e)
        {
            // calcolo la posizione puntata dalla figura
            Point point = e.GetPosition(_editCanvas);

            // Converts the whole screen point to physical X and Z in one call.
            PointXZ newPointXZ = _geometryInfo.PointStoPointXZP(point);
            //SNAP
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // X and Z are snapped separately unless Ctrl is the only modifier held.
                newPointXZ.X.Value = GeometryInfo.SnapX(newPointXZ.X.Value.Value);
                newPointXZ.Z.Value = GeometryInfo.SnapZ(newPointXZ.Z.Value.Value);
            }

            EditNewPoint = newPointXZ;
            // If the move would make the outline cross itself, nothing is written, so the point
            // stays at its last accepted position.
            if (IsPointAccettable(EditNewPoint, SoilLayerPointSourceObject.IndexInPointList))
            {
                // The list gets a copy of the new point, while the handle below gets the
                // EditNewPoint instance itself.
                PointListForEditFigure[SoilLayerPointSourceObject.IndexInPointList] = new PointXZ(EditNewPoint);
                SoilLayerPointSourceObject.SoilLayerTO.PointTOs = new System.Collections.ObjectModel.ObservableCollection<PointXZ>(PointListForEditFigure);
                // Does nothing for lens layers, since ModifyPointList acts only when IsPolyline is
                // true; the list was already updated in place above.
                ModifyPointList(SoilLayerPointSourceObject.SoilLayerTO);             
                SoilLayerPointSourceObject.Handle.CenterP = EditNewPoint;
            }
            
            Recalculate();

            return true;
        }

        public bool PointHandleForLens_Drop(object sender, DragEventArgs e)

        {
            // Commits the same way as the polyline drop, then runs the same layer cut and top-line
            // check.
            List<StratigraphyTO> stratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            StratigraphyTO stratigraphyTO = StratigraphyTO.CreateTO(ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayerPointSourceObject.SoilLayerTO));
            int index = stratigraphyTOList.IndexOf(stratigraphyTO);
            int indexLayer = stratigraphyTO.SoilLayerTOs.IndexOf(SoilLayerPointSourceObject.SoilLayerTO);
            stratigraphyTO.SoilLayerTOs[indexLayer] = SoilLayerTO.Clone(SoilLayerPointSourceObject.SoilLayerTO);
            stratigraphyTOList[index] = stratigraphyTO;
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyStratigrafyListAction(new System.Collections.ObjectModel.ObservableCollection<StratigraphyTO>(stratigraphyTOList), true));

            ServiceLocator.MainModelService.CutLayers(Stage);
            List<Stage> borderStageList = new List<Stage>();
            if (SoilAnalyzer.IsTopLineAboveStratigraphy(ServiceLocator.MainModelService.GetProject(), ref borderStageList))
            {
                string s = "Top line is above soils in:\r\n";
                foreach (var stage in borderStageList)
                {
                    s = s + "Design Section:" + stage.Parent.Name + " Stage: " + stage.Name + "\r\n";
                }
                MessageBox.Show(s);
            }
            return true;
        }

        public bool PointHandleForLens_DragAndDropFinished()
        {
            // Restores the handle's normal brush after the drag ends.
            SoilLayerPointSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
        #endregion

        #region PointList

        /// <summary>
        /// For polylines, replaces PointListForEditFigure with a new list holding the TO's PointTOs
        /// in order. For any other layer type the list is left as it is.
        /// </summary>
        private void ModifyPointList(SoilLayerTO soilLayerTO)
        {
            if (IsPolyline)
            {
                PointListForEditFigure = new List<PointXZ>();
                foreach (var point in soilLayerTO.PointTOs)
                {
                    PointListForEditFigure.Add(point);
                }
            }

        }

        /// <summary>
        /// Treats the points as a closed outline and returns false if moving the point to
        /// movingPoint would make any two non-adjacent edges intersect. Every edge pair is tested,
        /// not only the edges that touch the moved point. For square (0,0),(4,0),(4,4),(0,4),
        /// moving index 2 to (2,-2) makes edge (2,-2)-(0,4) cross edge (0,0)-(4,0) at (4/3,0), so
        /// the move is rejected. With three points every edge pair is adjacent, so any move is
        /// accepted.
        /// </summary>
        private bool IsPointAccettable(PointXZ movingPoint, int indexInPointList)
        {
            bool canSelectPoint = true;
            // Tests a copy, so PointListForEditFigure is unchanged whatever the result.
            List<PointXZ> pointList = new List<PointXZ>(PointListForEditFigure);
            pointList[indexInPointList] = new PointXZ(movingPoint.X.Value.Value, movingPoint.Z.Value.Value);

            PointXZ extremePointMin0;
            PointXZ extremePointPlus0;
            PointXZ extremePointMinI;
            PointXZ extremePointPlusI;

            for (int i = 0; i < pointList.Count; i++)
            {
                bool intersection = false;
                extremePointMin0 = pointList[i];

                if (i + 1 == pointList.Count)
                {
                    // The last edge wraps back to point 0, closing the outline.
                    extremePointPlus0 = pointList[0];
                }
                else
                {
                    extremePointPlus0 = pointList[i + 1];
                }

                for (int j = 0; j < pointList.Count; j++)
                {

                    if (j != i)
                    {
                        int prevNumI, nextNumI;
                        if (j + 1 == pointList.Count) { nextNumI = 0; } else { nextNumI = j + 1; }
                        if (j - 1 < 0) { prevNumI = pointList.Count - 1; } else { prevNumI = j - 1; }
                        // Skips the edges just before and after edge i. They share a vertex with
                        // it and would always touch it.
                        if (nextNumI != i && prevNumI != i)
                        {
                            extremePointMinI = pointList[j];

                            if (j + 1 == pointList.Count)
                            {
                                extremePointPlusI = pointList[0];
                            }
                            else
                            {
                                extremePointPlusI = pointList[j + 1];
                            }


                            // Any non-null result from IntersectTwoSegments counts as a crossing.
                            if (GeometryUtil.IntersectTwoSegments(extremePointMin0, extremePointPlus0, extremePointMinI, extremePointPlusI) is not null)
                            {
                                intersection = true;
                                break;
                            }
                        }
                    }

                }

                if (intersection)
                {
                    canSelectPoint = false;
                    break;
                }
            }
            return canSelectPoint;

        }

        #endregion
    }

    /// <summary>
    /// Carries what a point drag needs: the layer TO, the point's index in the edit point list, the
    /// OnlyNS flag and the handle.
    /// </summary>
    public class CadPoligonLayerPointSourceObject
    {
        public CadPoligonLayerPointSourceObject(SoilLayerTO soilLayerTO, int indexInPointList, bool onlyNS, SoilLayerPointHandle handle)
        {
            SoilLayerTO = soilLayerTO;
            IndexInPointList = indexInPointList;
            OnlyNS = onlyNS;
            Handle = handle;
        }

        public SoilLayerTO SoilLayerTO { get; set; }
        public int IndexInPointList { get; set; }
        public bool OnlyNS { get; set; }
        public SoilLayerPointHandle Handle { get; set; }
    }

    /// <summary>
    /// Carries what a segment drag needs: the layer TO and its segment handle.
    /// </summary>
    public class CadPoligonLayerSegmentSourceObject
    {
        public CadPoligonLayerSegmentSourceObject(SoilLayerTO soilLayerTO, SoilLayerSegmentHandle handle)
        {
            SoilLayerTO = soilLayerTO;
            Handle = handle;
        }

        public SoilLayerTO SoilLayerTO { get; set; }
        public SoilLayerSegmentHandle Handle { get; set; }
    }
}
