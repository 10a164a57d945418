using log4net.Core;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlus.Command;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// DrawingObject per la stratigrafia delle analisi
    /// </summary>
    public class AnalysisStratigraphyDO : Canvas
    {
        /// <summary>
        /// Il logger per il drawingobject della stratigrafia delle analisi
        /// </summary>
        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisStratigraphyDO));

        //1a2. Geometria
        /// Informazioni geometriche
        private GeometryInfo GeometryInfo;

        //2. DrawingObject
        /// Canvas di riferimento
        private Canvas Canvas;
        #region Model
        /// Stratazione analisi
        private AnalysisStratigraphy AnalysisStratigraphy;
        /// <summary>
        /// Working copy of the stratigraphy; the drag handlers write into this copy, and the action
        /// registered on drop carries it to the model, so the model is untouched until the drop.
        /// </summary>
        private AnalysisStratigraphyTO AnalysisStratigraphyTO;
        /// Figure
        private AnalysisStratigraphyFigure ViewAnalysisStratigraphyFigure;
        /// <summary>
        /// This figure draws the transfer object, not the model, so while dragging it shows the
        /// edited elevations and the view figure keeps showing the stored ones.
        /// </summary>
        private AnalysisStratigraphyFigure EditAnalysisStratigraphyFigure;

        /// Stratigrafie utilizzate a sinistra
        private List<AnalysisSoilLayerTO> LeftUsedLayerTOs;
        /// Stratigrafie utilizzate a destra
        private List<AnalysisSoilLayerTO> RightUsedLayerTOs;
        #endregion Model
        #region View
        /// Canvas delle figure
        private Canvas ViewCanvas;
        /// Canvas delle figure sensibili
        private Canvas SensitiveCanvas;
        #endregion View
        #region Edit
        /// Canvas delle handle
        private Canvas EditCanvas;
        /// Canvas degli overlayed info
        private Canvas OverlayedInfoCanvas;
        /// Sezione di calcolo
        private DesignSection DesignSection;
        /// Liste delle handle sinistre
        private List<AnalysisStratigraphySegmentHandle> LeftSegmentHandleList;
        /// Liste delle handle destre
        private List<AnalysisStratigraphySegmentHandle> RightSegmentHandleList;
        /// sorgente di dati per il posizionamento delle handle dei vertici
        private AnalysisStratigraphySegmentSourceObject AnalysisStratigraphySegmentSourceObject;
        /// nuova posizione in z del vertice mentre sto facendo il drag&drop
        private double EditNewZ;
        //posizione minima in y del vertice mentre sto facendo il drag&drop
        private double EditMinZ;
        //posizione massima in y del vertice mentre sto facendo il drag&drop
        private double EditMaxZ;
        /// posizione iniziale in z del mouse mentre mi preparo a fare il drag&drop
        private double EditStartMouseZ;
        /// posizione iniziale in z del vertice mentre mi preparo a fare il drag&drop
        private double EditStartPointZ;
        #endregion Edit

        /// <summary>
        /// Costruttore principale
        /// </summary>
        /// <param name="geometryInfo">Informazioni geometriche</param>
        /// <param name="externalViewCanvas">Canvas di visualizzazione esterno della figura, dove verranno inserite le figure</param>
        /// <param name="externalSensitiveCanvas">Canvas di visualizzazione esterno sensibile della figura, dove verranno inserite le figure sensibili</param>
        /// <param name="externalEditCanvas">Canvas di edit esterno della figura, dove verranno inserite le eventuali handle</param>
        /// <param name="externalOverlayedInfoCanvas">Canvas esterno delle informazioni addizionali, dove verranno inserite le informazioni addizionali</param>
        /// <param name="analysisStratigraphy">Stratazione analisi</param>
        /// <param name="active">Indica se la stratazione da mostrare sia attiva o meno</param>
        public AnalysisStratigraphyDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, AnalysisStratigraphy analysisStratigraphy, bool active)
        {
            // Memorizzo le informazioni sulla geometria
            this.GeometryInfo = geometryInfo;
            // Memorizzo il canvas di visualizzazione generale
            this.Canvas = externalViewCanvas;
            // Memorizzo la stratigrafia
            this.AnalysisStratigraphy = analysisStratigraphy;
            // Canvas di visualizzazione della figura
            this.ViewCanvas = new Canvas();
            // Canvas di visualizzazione sensibile della figura
            this.SensitiveCanvas = new Canvas();
            // Canvas di edit/inserimento della figura
            this.EditCanvas = new Canvas();
            // Canvas degli overlayed info della figura
            this.OverlayedInfoCanvas = new Canvas();

            //Creo il transfer object della stratigrafia
            this.AnalysisStratigraphyTO = AnalysisStratigraphyTO.CreateTO(AnalysisStratigraphy);

            // Creo le liste dei TO
            this.LeftUsedLayerTOs = new List<AnalysisSoilLayerTO>();
            // These lists hold only the layers marked Used, so a handle index points into them and
            // not into the full layer lists of the transfer object.
            this.RightUsedLayerTOs = new List<AnalysisSoilLayerTO>();

            // Recupero la sezione di design
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByAnalysisStratigraphyId(AnalysisStratigraphy.Id);

            // Creo le figure
            this.ViewAnalysisStratigraphyFigure = new AnalysisStratigraphyFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.AnalysisStratigraphy, active);
            // The edit figure uses the edit canvas both as its drawing canvas and as its sensitive
            // canvas, so its hit areas show and hide together with the handles.
            this.EditAnalysisStratigraphyFigure = new AnalysisStratigraphyFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, this, this.AnalysisStratigraphyTO, active);

            // Creo le handle
            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.AnalysisStratigraphyTO);

            // The child canvases are attached only after the figures and handles have been built
            // into them.
            this.Canvas.Children.Add(this.ViewCanvas); // visualizzazione
            externalSensitiveCanvas.Children.Add(this.SensitiveCanvas); // inserimento + visualizzazione sensibile
            externalEditCanvas.Children.Add(this.EditCanvas); // visualizzazione + edit
            externalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas); // visualizzazione + info
            // Both figures check their selection state here, so the fill of the sensitive
            // background is correct before the first Recalculate.
            ViewAnalysisStratigraphyFigure.CheckSelected(); // background sensitive riempito o meno
            EditAnalysisStratigraphyFigure.CheckSelected(); // background sensitive riempito o meno
        }


        #region Funzioni per l'edit
        /// <summary>
        /// Crea le handle per il modifica
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="analysisStratigraphyTO"></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, AnalysisStratigraphyTO analysisStratigraphyTO)
        {
            // Inizializzo le liste
            this.LeftSegmentHandleList = new List<AnalysisStratigraphySegmentHandle>();
            // The lists are created even when no handle is built, so Recalculate and Destroy can
            // always loop over them.
            this.RightSegmentHandleList = new List<AnalysisStratigraphySegmentHandle>();

            // salvo solo gli strati utilizzati
            if (analysisStratigraphyTO != null && analysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count > 0)
            {
                for (int index = 0; index < analysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count; index++)
                {
                    // Layers with Used false get no entry, so for example full layers A,
                    // B(unused), C give used indices 0 = A and 1 = C.
                    if (analysisStratigraphyTO.LeftWallAnalysisLayerTOs[index].Used)
                        LeftUsedLayerTOs.Add(analysisStratigraphyTO.LeftWallAnalysisLayerTOs[index]);
                }
            }
            if (analysisStratigraphyTO != null && analysisStratigraphyTO.RightWallAnalysisLayerTOs.Count > 0)
            {
                for (int index = 0; index < analysisStratigraphyTO.RightWallAnalysisLayerTOs.Count; index++)
                {
                    if (analysisStratigraphyTO.RightWallAnalysisLayerTOs[index].Used)
                        RightUsedLayerTOs.Add(analysisStratigraphyTO.RightWallAnalysisLayerTOs[index]);
                }
            }
            // With a null transfer object both lists stay empty and no handle is made.
            if (analysisStratigraphyTO != null)
            {
                // Disegno le handle
                var cursor = Cursors.SizeNS;
                // Index 0 is the topmost used layer and gets no handle, so two used layers are
                // needed for any handle; handle k in the list matches used layer k + 1.
                if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled && LeftUsedLayerTOs != null && LeftUsedLayerTOs.Count > 1)
                {
                    for (int index = 1; index < LeftUsedLayerTOs.Count; index++)
                    {
                        // The handle sits one unit to the left of the left wall X, at the
                        // elevation of the layer it moves.
                        PointXZ pXZ = new PointXZ(DesignSection.WallLeft.X.Value.Value - 1, LeftUsedLayerTOs[index].Elevation.Value.Value);
                        AnalysisStratigraphySegmentHandle analysisStratigraphySegmentHandle =
                            new AnalysisStratigraphySegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, pXZ, 10, 8, null);
                        this.LeftSegmentHandleList.Add(analysisStratigraphySegmentHandle);
                        //drag&drop
                        DragAndDrop newDragAndDrop = new DragAndDrop();
                        // The source object stores the used-layer index, which the drag handlers
                        // read back to find the layer, its neighbours and the handle at index - 1.
                        newDragAndDrop.Init(new AnalysisStratigraphySegmentSourceObject(analysisStratigraphyTO, index, analysisStratigraphySegmentHandle),
                            analysisStratigraphySegmentHandle.Shape, this.Canvas.Parent as Canvas,
                            LeftSegmentHandle_StartDragInit, LeftSegmentHandle_DragOver, LeftSegmentHandle_Drop, LeftSegmentHandle_DragAndDropFinished, cursor);
                    }
                }
                // Same as the left side, but the handle sits one unit to the right of the right
                // wall.
                if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled && RightUsedLayerTOs != null && RightUsedLayerTOs.Count > 1)
                {
                    for (int index = 1; index < RightUsedLayerTOs.Count; index++)
                    {
                        // RightUsedLayerTOs already holds only used layers, so this check is
                        // always true here.
                        if (RightUsedLayerTOs[index].Used)
                        {
                            PointXZ pXZ = new PointXZ(DesignSection.WallRight.X.Value.Value + 1, RightUsedLayerTOs[index].Elevation.Value.Value);
                            AnalysisStratigraphySegmentHandle analysisStratigraphySegmentHandle =
                                new AnalysisStratigraphySegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, pXZ, 10, 8, null);
                            this.RightSegmentHandleList.Add(analysisStratigraphySegmentHandle);
                            //drag&drop
                            DragAndDrop newDragAndDrop = new DragAndDrop();
                            newDragAndDrop.Init(new AnalysisStratigraphySegmentSourceObject(analysisStratigraphyTO, index, analysisStratigraphySegmentHandle),
                                analysisStratigraphySegmentHandle.Shape, this.Canvas.Parent as Canvas,
                                RightSegmentHandle_StartDragInit, RightSegmentHandle_DragOver, RightSegmentHandle_Drop, RightSegmentHandle_DragAndDropFinished, cursor);
                        }
                    }
                }
            }
        }
        #endregion Funzioni per l'edit


        #region Funzioni del DrawingObject
        /// <summary>
        /// Ricalcola i dati e le figure per il DrawingObject
        /// </summary>
        public void Recalculate()
        {
            // Non è selezionata
            if (!ViewAnalysisStratigraphyFigure.Selected)
            {
                // Modifico gli stati di visibilità dei canvas
                this.ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                // The view figure and the edit figure never show at the same time; selection
                // decides which canvas is visible.
                this.EditCanvas.Visibility = System.Windows.Visibility.Hidden;
                // Ricalcolo le figure non selezionate
                if (ViewAnalysisStratigraphyFigure != null)
                    ViewAnalysisStratigraphyFigure.Recalculate();
            }
            else
            {
                // Modifico gli stati di visibilità dei canvas
                this.ViewCanvas.Visibility = System.Windows.Visibility.Hidden;
                this.EditCanvas.Visibility = System.Windows.Visibility.Visible;
                // Ricalcolo le figure selezionate
                if (EditAnalysisStratigraphyFigure != null)
                    EditAnalysisStratigraphyFigure.Recalculate();
                // Handles are recalculated only while selected, because the edit canvas that holds
                // them is hidden otherwise.
                if (LeftSegmentHandleList != null)
                {
                    foreach (AnalysisStratigraphySegmentHandle handle in LeftSegmentHandleList)
                    {
                        handle.Recalculate();
                    }
                }
                if (RightSegmentHandleList != null)
                {
                    foreach (AnalysisStratigraphySegmentHandle handle in RightSegmentHandleList)
                    {
                        handle.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Rimuove le figure dal drawingobject
        /// </summary>
        /// <param name="sensitiveCanvas">Il canvas delle figure sensibili dove rimuovere le figure</param>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // Distrugge le figure
            if (ViewAnalysisStratigraphyFigure != null)
            {
                // Only the sensitive canvas is detached here; the view, edit and overlay canvases
                // stay children of their outer canvases.
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                ViewAnalysisStratigraphyFigure.Destroy();
            }
            if (EditAnalysisStratigraphyFigure != null)
            {
                EditAnalysisStratigraphyFigure.Destroy();
            }
            if (LeftSegmentHandleList != null)
            {
                foreach (AnalysisStratigraphySegmentHandle handle in LeftSegmentHandleList)
                {
                    handle.Destroy();
                }
            }
            if (RightSegmentHandleList != null)
            {
                foreach (AnalysisStratigraphySegmentHandle handle in RightSegmentHandleList)
                {
                    handle.Destroy();
                }
            }
        }
        #endregion Funzioni del DrawingObject

        /// <summary>
         /// Funzione richiamata quando si deve iniziare il drag&drop sulla SegmentHandle di sinistra
         /// </summary>
         /// <param name="dragingFrameworkElement"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool LeftSegmentHandle_StartDragInit(object dragingFrameworkElement, MouseEventArgs e)
         {
             // Puntatore ai punti degli elementi da modificare (i layers della stratigrafia TO)
             AnalysisStratigraphySegmentSourceObject = dragingFrameworkElement as AnalysisStratigraphySegmentSourceObject;

             // posizione y iniziale
             this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(this.EditCanvas).Y);
             // posizione iniziale del punto
             EditStartPointZ = LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Elevation.Value.Value;
             // recupero il prolungamento della paratia sinistra
             Tuple<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength> wallExtension = ServiceLocator.MainModelService.GetWallExtension(DesignSection.WallLeft);
             // posizione massima: il punto precedente
             EditMaxZ = LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index - 1].Elevation.Value.Value;
             // posizione minima: il punto successivo
             if ((AnalysisStratigraphySegmentSourceObject.Index + 1) >= LeftUsedLayerTOs.Count)
                 EditMinZ = wallExtension.Item1.Value.Value;
             else
                 EditMinZ = LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index + 1].Elevation.Value.Value;

             // The brush set here must be put back by DragAndDropFinished, which calls
             // SetNormalBrush on the same handle.
             AnalysisStratigraphySegmentSourceObject.Handle.SetDragBrush();
             // The handle at index - 1 is the one shown for used layer index, because handles
             // start at used layer 1.
             LeftSegmentHandleList[AnalysisStratigraphySegmentSourceObject.Index - 1].SetAnalysisSoilLayerTO(LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index]);
             return true;
         }

         /// <summary>
         /// Funzione richiamata mentre si opera il drag&drop sulla SegmentHandle di sinistra
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool LeftSegmentHandle_DragOver(object sender, System.Windows.DragEventArgs e)
         {
             // posizione y all'istante
             double y = e.GetPosition(this.EditCanvas).Y;
             // Y on screen is turned into elevation Z; the start mouse Z and start point Z are
             // stored but never read again in this class.
             double z = GeometryInfo.YStoZP(y);
             // se non premo il tasto ctrl abilito il bloccaggio alla griglia
             if (Keyboard.Modifiers != ModifierKeys.Control)
                 z = GeometryInfo.SnapZ(z);

             // nuova posizione in z
             EditNewZ = z;

             // limito la nuova posizione ai massimi e minimi consentiti
             if (EditNewZ > EditMaxZ)
                 EditNewZ = EditMaxZ;
             else if (EditNewZ < EditMinZ)
                 EditNewZ = EditMinZ;

             // Aggiorno la stratigrafia
             LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Elevation = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(EditNewZ);
             // The limits come from StartDragInit: the elevation of the layer above is the top
             // limit, and the elevation of the next layer below is the bottom limit; for the last
             // layer the bottom limit is Item1 of the wall extension. For example, with layers at
             // 0, -3 and -7 and a drag on the middle one, Z stays between -7 and 0.
             LeftUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Modified = true;
             // Moving the handle centre and the list entry keeps the handle on the new boundary;
             // both refer to the same used index.
             AnalysisStratigraphySegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
             LeftSegmentHandleList[AnalysisStratigraphySegmentSourceObject.Index - 1].CenterP.Z.Value = EditNewZ;
             // Runs at every drag step so the edit figure and the handles follow the mouse.
             Recalculate();
             return true;
         }

         /// <summary>
         /// Funzione richiamata quando si completa il drop sulla SegmentHandle di sinistra
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool LeftSegmentHandle_Drop(object sender, System.Windows.DragEventArgs e)
         {
             // Registering the transfer object as an action is what writes the dragged elevation
             // to the model and makes it undoable; without the drop the change stays only in the
             // copy.
             ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyAnalysisStratigraphyTOAction(AnalysisStratigraphySegmentSourceObject.AnalysisStratigraphyTO));
             return true;
         }

         /// <summary>
         /// Funzione richiamata dopo il drag&drop sulla SegmentHandle di sinistra
         /// </summary>
         /// <returns></returns>
         public bool LeftSegmentHandle_DragAndDropFinished()
         {
             // Called after the drag ends, so the highlight brush set at start never stays on the
             // handle.
             AnalysisStratigraphySegmentSourceObject.Handle.SetNormalBrush();
             Recalculate();
             return true;
         }

         /// <summary>
         /// Funzione richiamata quando si deve iniziare il drag&drop sulla SegmentHandle di destra
         /// </summary>
         /// <param name="dragingFrameworkElement"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool RightSegmentHandle_StartDragInit(object dragingFrameworkElement, MouseEventArgs e)
         {
             // Puntatore ai punti degli elementi da modificare (i layers della stratigrafia TO)
             AnalysisStratigraphySegmentSourceObject = dragingFrameworkElement as AnalysisStratigraphySegmentSourceObject;

             // posizione y iniziale
             this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(this.EditCanvas).Y);
             // posizione iniziale del punto
             EditStartPointZ = RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Elevation.Value.Value;
             // recupero il prolungamento della paratia destra
             Tuple<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength> wallExtension = ServiceLocator.MainModelService.GetWallExtension(DesignSection.WallRight);
             // posizione massima: il punto precedente
             EditMaxZ = RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index - 1].Elevation.Value.Value;
             // posizione minima: il punto successivo
             if ((AnalysisStratigraphySegmentSourceObject.Index + 1) >= RightUsedLayerTOs.Count)
                 EditMinZ = wallExtension.Item1.Value.Value;
             else
                 EditMinZ = RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index + 1].Elevation.Value.Value;

             // Right side works like the left, using the right lists and the right wall extension.
             AnalysisStratigraphySegmentSourceObject.Handle.SetDragBrush();
             RightSegmentHandleList[AnalysisStratigraphySegmentSourceObject.Index - 1].SetAnalysisSoilLayerTO(RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index]);
             return true;
         }

         /// <summary>
         /// Funzione richiamata mentre si opera il drag&drop sulla SegmentHandle di destra
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool RightSegmentHandle_DragOver(object sender, System.Windows.DragEventArgs e)
         {
             // posizione y all'istante
             double y = e.GetPosition(this.EditCanvas).Y;
             double z = GeometryInfo.YStoZP(y);
             // se non premo il tasto ctrl abilito il bloccaggio alla griglia
             if (Keyboard.Modifiers != ModifierKeys.Control)
                 z = GeometryInfo.SnapZ(z);

             // nuova posizione in z
             EditNewZ = z;

             // limito la nuova posizione ai massimi e minimi consentiti
             if (EditNewZ > EditMaxZ)
                 EditNewZ = EditMaxZ;
             else if (EditNewZ < EditMinZ)
                 EditNewZ = EditMinZ;

             // Aggiorno la stratigrafia
             RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Elevation = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(EditNewZ);
             // Marks the layer as changed so the action registered on drop can tell it apart from
             // untouched layers.
             RightUsedLayerTOs[AnalysisStratigraphySegmentSourceObject.Index].Modified = true;
             AnalysisStratigraphySegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
             RightSegmentHandleList[AnalysisStratigraphySegmentSourceObject.Index - 1].CenterP.Z.Value = EditNewZ;

             Recalculate();
             return true;
         }

         /// <summary>
         /// Funzione richiamata quando si completa il drop sulla SegmentHandle di destra
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
         /// <returns></returns>
         public bool RightSegmentHandle_Drop(object sender, System.Windows.DragEventArgs e)
         {
             // Same as the left drop: this makes the edited right-side elevations an undoable
             // model change.
             ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyAnalysisStratigraphyTOAction(AnalysisStratigraphySegmentSourceObject.AnalysisStratigraphyTO));
             return true;
         }

         /// <summary>
         /// Funzione richiamata dopo il drag&drop al lato destro
         /// </summary>
         /// <returns></returns>
         public bool RightSegmentHandle_DragAndDropFinished()
         {
             AnalysisStratigraphySegmentSourceObject.Handle.SetNormalBrush();
             Recalculate();
             return true;
         }
    }


        /// <summary>
        /// Classe che effettua il binding tra i dati del punto della stratigrafia analisi e la sua AnalysisStratigraphySegmentHandle
        /// </summary>
        public class AnalysisStratigraphySegmentSourceObject
        {
            /// <summary>
            /// Costruttore principale
            /// </summary>
            /// <param name="analysisStratigraphyTO"></param>
            /// <param name="index"></param>
            /// <param name="handle"></param>
            public AnalysisStratigraphySegmentSourceObject(AnalysisStratigraphyTO analysisStratigraphyTO, int index, AnalysisStratigraphySegmentHandle handle)
            {
                // The index is a position in the used-layer list of one side, not in the full
                // layer list.
                this.AnalysisStratigraphyTO = analysisStratigraphyTO;
                this.Index = index;
                this.Handle = handle;
            }

            /// <summary>
            /// Stratigrafia analisi TO
            /// </summary>
            public AnalysisStratigraphyTO AnalysisStratigraphyTO { get; set; }

        /// <summary>
        /// Indice del vertice considerato
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// AnalysisStratigraphySegmentHandle associata come handle di modifica
        /// </summary>
        public AnalysisStratigraphySegmentHandle Handle { get; set; }
    }
}
