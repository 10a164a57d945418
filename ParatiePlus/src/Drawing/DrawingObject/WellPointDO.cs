/*
 * Draws one well point on the section view and lets the user drag it to edit its position and
 * elevations. WellPointDO keeps two figures: one bound to the domain WellPoint, shown when
 * unselected, and one bound to a transfer object, shown with drag handles when selected;
 * Recalculate switches between them. Dragging writes into the transfer object and redraws, and the
 * drop hands that object to the command manager as a ModifyWellPointTOAction. The callbacks given
 * to DragAndDrop share the source object and limit fields set in their StartDragInit, which
 * DragOver, Drop and DragAndDropFinished then read. A segment well gets top, bottom and mid-height
 * handles, while a point well gets only the mid handle.
 */
using CommunityToolkit.Mvvm.Messaging;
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
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Classe istanziabile del pozzo, che assemblaerà,
    /// sie la parte di visualizzazione che quella di editazione
    /// </summary>
    public class WellPointDO : Canvas  // Rappresenta l'interfaccia grafica associata al pozzo
    {
        #region attributes

        // Riferimenti alle coordinate
        private GeometryInfo GeometryInfo;

        // Riferemento esterno alla canvas di view
        private Canvas Canvas;

        // Riferimento al modello di dominio
        private WellPoint WellPoint;

        // Riferimento al modello di dominio DesignSection
        private DesignSection DesignSection;

        // Riferimento al trasfer object 
        private WellPointTO WellPointTO;

        // Riferimento all'oggetto grafico contenente le primitive di visualizzazione
        private WellPointFigure ViewWellPointFigure;

        // Riferimento all'oggetto grafico contenente le primitive di editazione
        private WellPointFigure EditWellPointFigure;

        // Riferimento alla canvas di view
        private Canvas ViewCanvas;

        // Riferimento all'oggetto grafico contenente le primitive "sensibili"
        private Canvas SensitiveCanvas;

        // Riferimento alla canvas di edit
        private Canvas EditCanvas;

        // Riferimento alla canvas delle informazioni sovrapposte
        private Canvas OverlayedInfoCanvas;

        // Collezione degli oggetti grafici handle
        private List<WellPointPointHandle> PointHandleList;
        /// <summary>
        /// Handle that moves the whole well point; it stays null when the TO lacks the values
        /// CreateEditHandler checks, and Recalculate skips it then.
        /// </summary>
        private WellPointSegmentHandle SegmentHandle;

        // Oggetto temporaneo contenente il riferimento all'handle da muovere
        // serve tra l'evento dragStart, drag, Drop, Finish.
        private WellPointPointSourceObject WellPointPointSourceObject;
        /// <summary>
        /// Set in SegmentHandle_StartDragInit and read by the segment drag-over, drop and finish
        /// callbacks.
        /// </summary>
        private WellPointSegmentSourceObject WellPointSegmentSourceObject;

        // boundaries movimento handle
        private double EditMinX;
        /// <summary>
        /// For a top or bottom handle drag both X limits equal the current X, which locks X; for a
        /// segment drag they are the section's XMin and XMax.
        /// </summary>
        private double EditMaxX;

        // Variabili per la manipolazione dell'handle
        private double EditNewX;
        /// <summary>
        /// Clamped target position, recomputed on every DragOver call.
        /// </summary>
        private double EditNewZ;

        // Variabili per la manipolazione dell'handle
        private double EditMinZ;
        /// <summary>
        /// Z limits, set per drag in the StartDragInit methods from the model elevations or from
        /// the design section.
        /// </summary>
        private double EditMaxZ;

        //local variable For drag
        private double EditStartMouseZ;
        /// <summary>
        /// Mouse and reference point at the start of a segment drag, in model units; the reference
        /// Z is the point's Z or the segment's mid height.
        /// </summary>
        private double EditStartPointZ;
        private double EditStartMouseX;
        private double EditStartPointX;

        private static readonly ILog logger = LogManager.GetLogger(typeof(WellPointDO));
        #endregion attributes

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="geometryInfo">Riferimento alle coordinate</param>
        public WellPointDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, WellPoint wellPoint, bool active)
        {
            // Inizializzo campi
            GeometryInfo = geometryInfo;
            // Keeps the external view canvas so that its Parent can serve as the drag area in
            // CreateEditHandler; if that parent is not a Canvas, null is passed instead.
            Canvas = externalViewCanvas;
            WellPoint = wellPoint;
            // Each well point owns one inner canvas per external layer, so it can show, hide and
            // remove its own primitives without touching other drawings.
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            // The edit figure and all handles read and write this transfer object rather than
            // WellPoint; the change reaches the command manager only on drop.
            WellPointTO = WellPointTO.CreateTO(WellPoint); // transfer object
            // DesignSection supplies the XMin, XMax, ZMin and ZMax limits read by both
            // StartDragInit methods.
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByWellPointId(wellPoint.Id);

            // Richiamo la costruzione degli oggetti grafici
            ViewWellPointFigure = new WellPointFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, WellPoint, active);
            // Passes EditCanvas in both canvas slots, unlike the view figure, which splits its
            // primitives between ViewCanvas and SensitiveCanvas.
            EditWellPointFigure = new WellPointFigure(GeometryInfo, EditCanvas, EditCanvas, this, WellPointTO, active);
            // Handles use the same EditCanvas and the same transfer object as the edit figure, so
            // a drag and the redrawn figure stay in step.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, WellPointTO);

            // Aggiungo le canvas di visualizzazione e editazione 
            // alla canvas di visualizzaione fornitami
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            // Update
            ViewWellPointFigure.CheckSelected();
            EditWellPointFigure.CheckSelected();
        }

        /// <summary>
        /// Gestisce l'apparizione e la gestione degli handle 
        /// </summary>
        /// <param name="geometryInfo">Riferimento alle coordinate</param>
        /// <param name="canvas">Riferimento alla canvas di editazione</param>
        /// <param name="wellPointTO">Riferimento al to del pozzo</param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, WellPointTO wellPointTO)
        {
            // Created before any check, so the list is empty rather than null when no point
            // handles are built; SegmentHandle_DragOver relies on its Count for that case.
            PointHandleList = new List<WellPointPointHandle>();
            // IsWellPoint false means a vertical segment described by TopElevation and
            // BottomElevation; true means a single point described by X and Z.
            if (wellPointTO.IsWellPoint == false) // Elemento non punto
            {
                // Without both elevations no handle is created and the segment cannot be dragged.
                if (wellPointTO != null && wellPointTO.BottomElevation != null && wellPointTO.BottomElevation.Value.HasValue && wellPointTO.TopElevation != null && wellPointTO.TopElevation.Value.HasValue) // Top e Bottom Elevation hanno dei valori
                {
                    // Punto
                    Cursor dragAndDropCursor;
                    ///////////////////////////////////
                    //   Generazione dei due handle  //
                    ///////////////////////////////////
                    // ===================================
                    // Punto superiore 
                    // ===================================
                    dragAndDropCursor = Cursors.SizeNS;
                    // Index 0 handle sits at the top elevation; PointHandle_StartDragInit locks
                    // its X, so it only moves vertically.
                    var centerP0 = new PointXZ(wellPointTO.X, wellPointTO.TopElevation);
                    var pointHandle0 = new WellPointPointHandle(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint: false, centerP0, wellPointTO);
                    PointHandleList.Add(pointHandle0);

                    // Metodo di inizializzazione del drag'n'drop
                    var myDragAndDrop0 = new DragAndDrop();
                    // The source object carries the TO, the point index and the handle;
                    // DragAndDrop passes it back as dragSourceObject to PointHandle_StartDragInit,
                    // which uses the index to choose the Z limits.
                    myDragAndDrop0.Init(new WellPointPointSourceObject(wellPointTO, 0, pointHandle0),
                                      pointHandle0.Shape,
                                       Canvas.Parent as Canvas,
                                      PointHandle_StartDragInit,
                                      PointHandle_DragOver,
                                      PointHandle_Drop,
                                      PointHandle_DragAndDropFinished,
                                      dragAndDropCursor);


                    // ===================================
                    // Punto inferiore in basso "BOTTOM"
                    // ===================================
                    dragAndDropCursor = Cursors.SizeAll;
                    // Index 1 handle sits at the bottom elevation; its X is locked as well,
                    // because PointHandle_StartDragInit sets both X limits to the current X
                    // whatever the index.
                    var centerP1 = new PointXZ(wellPointTO.X, wellPointTO.BottomElevation);
                    var pointHandle1 = new WellPointPointHandle(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint: true, centerP1, wellPointTO);
                    PointHandleList.Add(pointHandle1);

                    // Metodo di inizializzazione del drag'n'drop
                    var myDragAndDrop1 = new DragAndDrop();
                    myDragAndDrop1.Init(new WellPointPointSourceObject(wellPointTO, 1, pointHandle1),
                                       pointHandle1.Shape,
                                       Canvas.Parent as Canvas,
                                      PointHandle_StartDragInit,
                                      PointHandle_DragOver,
                                      PointHandle_Drop,
                                      PointHandle_DragAndDropFinished,
                                      dragAndDropCursor);

                    // ===================================
                    // Segment handle
                    // ===================================

                    // Determino la posizione a meta altezza
                    PointXZ segmentHandleCenterP;
                    // Mid height between bottom and top: bottom -10 and top -2 give -10 + (-2 -
                    // -10) / 2 = -6.
                    segmentHandleCenterP = new PointXZ(
                        wellPointTO.X.Value.Value,
                        wellPointTO.BottomElevation.Value.Value + ((wellPointTO.TopElevation.Value.Value - wellPointTO.BottomElevation.Value.Value) / 2));
                    // Kept in a field because both the end-handle drag and the segment drag move
                    // it.
                    this.SegmentHandle = new WellPointSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, segmentHandleCenterP, 10, 8, wellPointTO);

                    // Metodo di inizializzazione del drag'n'drop
                    var myDragAndDropSegmentHandle = new DragAndDrop();
                    // The segment source has no index; SegmentHandle_StartDragInit tells point
                    // from segment through IsWellPoint.
                    myDragAndDropSegmentHandle.Init(new WellPointSegmentSourceObject(wellPointTO, this.SegmentHandle),
                                       this.SegmentHandle.Shape,
                                       Canvas.Parent as Canvas,
                                      SegmentHandle_StartDragInit,
                                      SegmentHandle_DragOver,
                                      SegmentHandle_Drop,
                                      SegmentHandle_DragAndDropFinished,
                                      Cursors.SizeNS);
                }
            }
            else // elemento punto
            {
                // A point well needs both X and Z; otherwise no handle is created and
                // SegmentHandle stays null.
                if (wellPointTO != null && wellPointTO.X != null && wellPointTO.X.Value.HasValue && wellPointTO.Z != null && wellPointTO.Z.Value.HasValue) // X e Z hanno valori
                {
                    // ===================================
                    // Segment handle
                    // ===================================

                    // Determino la posizione del punto
                    PointXZ segmentHandleCenterP;
                    // The single handle sits on the point itself, and PointHandleList stays empty.
                    segmentHandleCenterP = new PointXZ(
                        wellPointTO.X.Value.Value,
                        wellPointTO.Z.Value.Value);
                    this.SegmentHandle = new WellPointSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, segmentHandleCenterP, 10, 8, wellPointTO);

                    // Metodo di inizializzazione del drag'n'drop
                    var myDragAndDropSegmentHandle = new DragAndDrop();
                    // Same callbacks as in the segment case; SegmentHandle_DragOver shifts Z
                    // instead of the elevations when IsWellPoint is true.
                    myDragAndDropSegmentHandle.Init(new WellPointSegmentSourceObject(wellPointTO, this.SegmentHandle),
                                       this.SegmentHandle.Shape,
                                       Canvas.Parent as Canvas,
                                      SegmentHandle_StartDragInit,
                                      SegmentHandle_DragOver,
                                      SegmentHandle_Drop,
                                      SegmentHandle_DragAndDropFinished,
                                      Cursors.SizeNS);

                    return;
                }
            }
        }
        #endregion Constructor

        #region Public Member functions

        /// <summary>
        /// Ricalcola gli elementi grafici associati
        /// all'elemento grafico
        /// </summary>
        public void Recalculate()
        {
            // The view figure's selection decides the mode: unselected shows the model drawing,
            // selected shows the transfer-object drawing with its handles.
            if (this.ViewWellPointFigure.Selected == false)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;

                if (ViewWellPointFigure != null)
                {
                    ViewWellPointFigure.Recalculate();
                }
            }
            else
            {
                // ViewCanvas is hidden while editing so the model drawing, which keeps the last
                // committed values during a drag, does not show under the edited one.
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditWellPointFigure != null)
                {
                    EditWellPointFigure.Recalculate();
                }

                // Ricalcolo handle
                if (PointHandleList != null)
                {
                    foreach (WellPointPointHandle wellPointHandle in PointHandleList)
                    {
                        wellPointHandle.Recalculate();
                    }
                }

                // Ricalcolo handle
                if (this.SegmentHandle != null)
                {
                    this.SegmentHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Distrugge l'oggetto grafico 
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            // Removes each inner canvas from the parent passed in and destroys its figure; the
            // caller must pass the same sensitive and edit canvases given to the constructor.
            if (ViewWellPointFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewWellPointFigure.Destroy();
            }

            if (EditWellPointFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditWellPointFigure.Destroy();
            }
        }
        #endregion Public Member functions

        #region Events

        /// <summary>
        /// Starts a drag of the top or bottom handle. Both X limits are the current X, so DragOver
        /// clamps X back to it. Z limits keep the ends from crossing and inside the section: the
        /// top moves between the model's bottom elevation and ZMax, the bottom between ZMin and the
        /// model's top elevation. These limits come from WellPoint, not from the TO.
        /// </summary>
        public bool PointHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            // Identifico l'handle che voglio movimentare

            this.WellPointPointSourceObject = dragSourceObject as WellPointPointSourceObject;

            // Carico i limiti per la x 
            this.EditMinX = this.EditMaxX = this.WellPointPointSourceObject.WellPointTO.X.Value.Value;

            // Carico i limiti di operabilita, differenziando le due estremità "TOP" e "BOTTOM"
            if (this.WellPointPointSourceObject.PointIndex == 0) // Punto estremo alto
            {
                // Example: model bottom -10 and section ZMax 0 let the top move only within -10 to
                // 0.
                this.EditMinZ = this.WellPoint.BottomElevation.Value.Value;
                this.EditMaxZ = this.DesignSection.ZMax.Value.Value;
            }
            else // Punto estremo basso
            {
                this.EditMinZ = this.DesignSection.ZMin.Value.Value;
                this.EditMaxZ = this.WellPoint.TopElevation.Value.Value;
            }

            // Fisso il colore
            this.WellPointPointSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Runs on each drag-over: converts the mouse position, snaps it, clamps it to the limits
        /// set at drag start, writes Z into the TO, moves the handle, recentres the segment handle
        /// and redraws.
        /// </summary>
        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            // Determino il punto attuale di drop dell'hotPoint
            var pointX = e.GetPosition(EditCanvas).X;
            var pointY = e.GetPosition(EditCanvas).Y;

            // Assegnmento "Temporaneo"
            var newX = GeometryInfo.XStoXP(pointX);
            // The results are compared with model limits and written as elevations, so these calls
            // turn the EditCanvas position into the well's X and Z units, with Z taken from screen
            // Y.
            var newZ = GeometryInfo.YStoZP(pointY);

            // :::::::::::::::::::::::::::::::::::::::::
            //   Arrotondo il valore alla lista piu    
            //   vicina, in base al TAG, se in modalità
            //   snap 
            //:::::::::::::::::::::::::::::::::::::::::

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // Snapping applies unless the modifiers are exactly Control; Control held together
                // with another key still snaps.
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }


            // =================================================
            // Ora controllo se il punto cosi trovato 
            // ecceda in qualche modo i confini a _csserazione 
            // in tal caso lo riposiziono all'estemo del
            // limite conseguito
            // =================================================

            // Assegno Nuovi Valori X
            EditNewX = newX;
            EditNewZ = newZ;


            // Controllo diagonale X
            if (EditNewX < EditMinX)
            {
                // Since EditMinX equals EditMaxX for end handles, this branch and the next reset X
                // to the well's current X.
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }


            // Controllo diagonale Z
            if (EditNewZ > EditMaxZ)
            {
                // Example for the top handle: bottom -10, ZMax 0, mouse at 3 gives EditNewZ 0, and
                // mouse at -12 gives -10, so the top never passes below the bottom.
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Index 0 writes the top and any other index the bottom; only the TO changes here, and
            // WellPoint keeps its values.
            if (this.WellPointPointSourceObject.PointIndex == 0) // Point "TOP"
            {
                // Aggiorno TO
                this.WellPointPointSourceObject.WellPointTO.TopElevation.Value = EditNewZ;
            }
            else // Point "BOTTOM"
            {
                // Aggiorno TO
                this.WellPointPointSourceObject.WellPointTO.BottomElevation.Value = EditNewZ;
            }

            // UI
            this.WellPointPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            this.WellPointPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // The segment handle is recentred from the updated TO so it stays midway: bottom -10
            // with the top moved to -1 gives -5.5.
            newZ = this.WellPointPointSourceObject.WellPointTO.BottomElevation.Value.Value + ((this.WellPointPointSourceObject.WellPointTO.TopElevation.Value.Value - this.WellPointPointSourceObject.WellPointTO.BottomElevation.Value.Value) / 2);
            PointXZ segmentHandlePoint = new PointXZ(
                        this.WellPointPointSourceObject.WellPointTO.X.Value.Value,
                        newZ);

            // Assigned as a new PointXZ, whereas the dragged handle's centre was updated in place
            // above.
            this.SegmentHandle.CenterP = segmentHandlePoint;

            // Redraws the edit figure and every handle from the updated TO when the element is
            // selected.
            this.Recalculate();
            return true;
        }

        /// <summary>
        /// Sends the edited TO to the command manager as a ModifyWellPointTOAction.
        /// </summary>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // Comando di modifica
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWellPointTOAction(this.WellPointPointSourceObject.WellPointTO));
            return true;
        }

        public bool PointHandle_DragAndDropFinished()
        {
            // Fisso il colore originario
            this.WellPointPointSourceObject.Handle.SetNormalBrush();

            this.Recalculate();
            return true;
        }

        /// <summary>
        /// Starts a drag of the whole well point. Records the mouse position and the current
        /// reference point, and sets all limits to the design section box so that point can move
        /// anywhere inside it. WellPointTO here is the same instance that CreateEditHandler put in
        /// the source object.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            // Identifico l'handle che voglio movimentare

            this.WellPointSegmentSourceObject = dragSourceObject as WellPointSegmentSourceObject;
            // Determino il punto di mouse down
            this.EditStartMouseX = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            this.EditStartPointX = this.WellPointSegmentSourceObject.WellPointTO.X.Value.Value;
            this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            if (WellPointTO.IsWellPoint==true)
            {
                this.EditStartPointZ = this.WellPointSegmentSourceObject.WellPointTO.Z.Value.Value;
            }
            else
            {
                // Mid height, as in CreateEditHandler: bottom -10 and top -2 give -6.
                this.EditStartPointZ = this.WellPointSegmentSourceObject.WellPointTO.BottomElevation.Value.Value + (this.WellPointSegmentSourceObject.WellPointTO.TopElevation.Value.Value - this.WellPointSegmentSourceObject.WellPointTO.BottomElevation.Value.Value) / 2;
            }
            this.EditMinX = DesignSection.XMin.Value.Value;
            this.EditMaxX = DesignSection.XMax.Value.Value;
            this.EditMinZ = DesignSection.ZMin.Value.Value;
            this.EditMaxZ = DesignSection.ZMax.Value.Value;
            // Fisso il colore
            this.WellPointSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Moves the whole well point so its reference point follows the snapped, clamped mouse;
        /// all elevations shift by one offset, so a segment keeps its length.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // Determino il punto attuale di drop dell'hotPoint
            var pointX = e.GetPosition(EditCanvas).X;
            var pointY = e.GetPosition(EditCanvas).Y;

            // Assegnmento "Temporaneo"
            var newX = GeometryInfo.XStoXP(pointX);
            var newZ = GeometryInfo.YStoZP(pointY);

            // :::::::::::::::::::::::::::::::::::::::::
            //   Arrotondo il valore alla lista piu    
            //   vicina, in base al TAG, se in modalità
            //   snap 
            //:::::::::::::::::::::::::::::::::::::::::

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            // =================================================
            // Ora controllo se il punto cosi trovato 
            // ecceda in qualche modo i confini a _csserazione 
            // in tal caso lo riposiziono all'estemo del
            // limite conseguito
            // =================================================

            // Assegno Nuovi Valori X
            EditNewX = newX;
            EditNewZ = newZ;

            // Controllo diagonale X
            if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            else if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }

            // Controllo diagonale Z
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Offset is the current reference Z minus the target, so subtracting it puts the
            // reference point on EditNewZ. Example: bottom -10, top -2, mid -6, target -4 gives
            // offset -2, so the bottom becomes -8, the top 0 and the mid -4.
            double Offset = 0;
            if (this.WellPointSegmentSourceObject.WellPointTO.IsWellPoint == true)
            {
                Offset = this.WellPointSegmentSourceObject.WellPointTO.Z.Value.Value - EditNewZ;
            }
            else
            {
                Offset = this.WellPointSegmentSourceObject.WellPointTO.BottomElevation.Value.Value + ((this.WellPointSegmentSourceObject.WellPointTO.TopElevation.Value.Value - this.WellPointSegmentSourceObject.WellPointTO.BottomElevation.Value.Value)) / 2 - EditNewZ;
            }
           
            // X is replaced rather than shifted, because the clamped EditNewX is already the
            // target.
            this.WellPointSegmentSourceObject.WellPointTO.X = new PhysicalLength(EditNewX);

            if(WellPointTO.IsWellPoint==true)
            {
                this.WellPointSegmentSourceObject.WellPointTO.Z = new PhysicalLength(this.WellPointSegmentSourceObject.WellPointTO.Z.Value.Value - Offset);

            }
            else
            {
                // Bottom, top and water elevation move by the same offset, so their spacing is
                // unchanged; WaterElevation must hold a value, or reading Value.Value throws.
                this.WellPointSegmentSourceObject.WellPointTO.BottomElevation = new PhysicalLength(this.WellPointSegmentSourceObject.WellPointTO.BottomElevation.Value.Value - Offset);
                this.WellPointSegmentSourceObject.WellPointTO.TopElevation = new PhysicalLength(this.WellPointSegmentSourceObject.WellPointTO.TopElevation.Value.Value - Offset);
                this.WellPointSegmentSourceObject.WellPointTO.WaterElevation = new PhysicalLength(this.WellPointSegmentSourceObject.WellPointTO.WaterElevation.Value.Value - Offset);

            }
           

            // Point handles exist only for a segment with both elevations, so a point well with an
            // empty list skips this; index 0 is the top and 1 the bottom, each shifted like the
            // elevations.
            if(this.PointHandleList.Count > 1)
            {
                this.PointHandleList[0].CenterP.X = new PhysicalLength(EditNewX);
                this.PointHandleList[1].CenterP.X = new PhysicalLength(EditNewX);
                this.PointHandleList[0].CenterP.Z = new PhysicalLength(this.PointHandleList[0].CenterP.Z.Value.Value - Offset);
                this.PointHandleList[1].CenterP.Z = new PhysicalLength(this.PointHandleList[1].CenterP.Z.Value.Value - Offset);
            }


            // The source handle is the same object as SegmentHandle, so these lines and the next
            // two set the same centre; the old centre minus the offset equals EditNewZ.
            this.WellPointSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            this.WellPointSegmentSourceObject.Handle.CenterP.Z.Value = this.WellPointSegmentSourceObject.Handle.CenterP.Z.Value - Offset;
            this.SegmentHandle.CenterP.X.Value = EditNewX;
            this.SegmentHandle.CenterP.Z.Value = EditNewZ;
            // Redraws the edit figure and all handles from the moved TO.
            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Like PointHandle_Drop, sends the moved TO as a ModifyWellPointTOAction.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Comando di modifica
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWellPointTOAction(this.WellPointSegmentSourceObject.WellPointTO));
            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // Fisso il colore originario
            this.WellPointSegmentSourceObject.Handle.SetNormalBrush();

            this.Recalculate();
            return true;
        }

        #endregion Events
    }

    /// <summary>
    /// Drag source for a top or bottom handle: PointIndex 0 is the top end and 1 the bottom end, as
    /// CreateEditHandler assigns them.
    /// </summary>
    public class WellPointPointSourceObject
    {
        public WellPointPointSourceObject(WellPointTO wellPointTO, int pointIndex, WellPointPointHandle handle)
        {
            this.WellPointTO = wellPointTO;
            this.PointIndex = pointIndex;
            this.Handle = handle;
        }

        public WellPointTO WellPointTO { get; set; }
        public int PointIndex { get; set; }
        public WellPointPointHandle Handle { get; set; }

    }

    /// <summary>
    /// Drag source for the handle that moves the whole well point; it has no index because each
    /// well has one such handle.
    /// </summary>
    public class WellPointSegmentSourceObject
    {
        public WellPointSegmentSourceObject(WellPointTO wellPointTO, WellPointSegmentHandle handle)
        {
            this.WellPointTO = wellPointTO;
            this.Handle = handle;
        }

        public WellPointTO WellPointTO { get; set; }
        public WellPointSegmentHandle Handle { get; set; }

    }
}
