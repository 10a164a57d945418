/*
 * Draws a slope stability critical-surface polyline for one stage and lets the user drag its
 * vertices. The constructor builds private child canvases, a view figure and an edit figure that
 * share one transfer object, and one point handle per polyline point wired to a DragAndDrop
 * helper. It then attaches the children to the five external canvases. Recalculate shows the view
 * canvas or the edit canvas depending on whether the view figure is selected. A drag calls
 * StartDragInit, which fixes the bounds; then DragOver on each move, which clamps and writes the
 * point; then Drop, which registers a modify action; then DragAndDropFinished.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QuaveVia.PeldeRo_Utility;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityPolylineConditionsDO : Canvas, ISlopeConditionsDO
    {
        private static readonly ILog logger =
          LogManager.GetLogger(typeof(SlopeStabilityPolylineConditionsDO));


        /// <summary>
        /// GeometryInfo class used for transformations
        /// </summary>
        private GeometryInfo GeometryInfo;

        // External Canvas

        private Canvas Canvas;

        public DesignSection DesignSection { get; set; }

        private Stage Stage;
        /// <summary>
        /// Transfer object built from the stage's slope stability property and shared by both
        /// figures, every point handle and every drag source object. Dragging writes vertex
        /// positions into it, and the drop callback registers a modify action built from it.
        /// </summary>
        private SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;

        // Internal Canvas

        private Canvas ViewCanvas;
        /// <summary>
        /// The view figure hit-tests on this canvas, while the edit figure is given EditCanvas for
        /// both drawing and hit-testing.
        /// </summary>
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;

        private Canvas OverlayedInfoCanvas;

        private Canvas ExtraInfoCanvas;


        // External Canvas
        private Canvas ExternalViewCanvas;
        /// <summary>
        /// These are the parent canvases: the constructor adds the internal canvases to them as
        /// children, and Destroy removes them again.
        /// </summary>
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;

        private Canvas ExternalOverlayedInfoCanvas;

        private Canvas ExternalExtraInfoCanvas;

        //internal
        private CriticalSurfacePolylineFigure ViewFigure;
        /// <summary>
        /// Draws the same transfer object as ViewFigure but on EditCanvas. Recalculate keeps only
        /// one of the two canvases visible at a time.
        /// </summary>
        private CriticalSurfacePolylineFigure EditFigure;

        //polyline point handles
        private List<SlopeStabilityPolylinePointHandle> PointHandleList;

     

        #region variabili temporanee per il drag and drop

        /// <summary>
        /// Bounds for the dragged vertex, in model coordinates. StartDragInit fills them, and
        /// DragOver clamps against them on every move, so StartDragInit must run first.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        private double EditNewX;
        private double EditNewZ;

        private double EditMinZ;
        private double EditMaxZ;

        /// <summary>
        /// Source object of the drag in progress, set in StartDragInit and read by DragOver and
        /// DragAndDropFinished.
        /// </summary>
        private SlopeStabilityPolylineSourceObject SlopeStabilityPolylineSourceObject;

        /// <summary>
        /// Vertex grid drawing objects that Recalculate switches on in view mode and off in edit
        /// mode.
        /// </summary>
        public List<SlopeStabilityVertexGridDO> VertexDOList { get; set; }

        #endregion variabili temporanee per il drag and drop

        /// <summary>
        /// Constructor of SlopeStabilityPolylineConditionsDO
        /// </summary>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="geometryInfo"></param>
        public SlopeStabilityPolylineConditionsDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;

            VertexDOList = new List<SlopeStabilityVertexGridDO>();
            this.SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty);

            //Creation of internal Canvas
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();
            // assignment of externalCanvas
            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            // Creation of internal figure  - Edit and View Figure are in this way to manage the material fill for edit and view mode
            ViewFigure = new CriticalSurfacePolylineFigure(GeometryInfo, ViewCanvas,
                    SensitiveCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);
            // The edit figure passes EditCanvas twice, so its sensitive area sits on the edit
            // layer and is hidden along with it.
            EditFigure = new CriticalSurfacePolylineFigure(GeometryInfo, EditCanvas,
                    EditCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);

            // Handles are built after both figures and receive EditCanvas as their drawing canvas,
            // together with the same transfer object.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO);

            // Add internal Canvas to the external one
            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            //Nun wird in der CheckSelected-Methode zusätzlich auch noch die Sichtbarkeit gesetzt.
            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
        }

        /// <summary>
        /// Connect a vertex grid DO to this polyline conditions DO
        /// </summary>
        /// <param name="vertexDO">The vertex grid DO to be managed by this SlopeStabilityPolylineConditionsDO</param>
        public void ConnectVertexDO(SlopeStabilityVertexGridDO vertexDO)
        {
            // There is no duplicate check, so a vertex DO added twice is switched on or off twice
            // by Recalculate.
            VertexDOList.Add(vertexDO);
        }

        /// <summary>
        /// Redraws according to the view figure's selection. When it is not selected, the view
        /// figure is shown and vertex grids are switched on. When it is selected, the edit figure
        /// and every handle are redrawn and vertex grids are switched off. DragOver calls this on
        /// every move, and DragAndDropFinished calls it once more.
        /// </summary>
        public void Recalculate()
        {
            /// Switch Between the edit and the view figure
            if (!ViewFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;
                if (ViewFigure != null)
                {
                    ViewFigure.Recalculate();
                }
                foreach (SlopeStabilityVertexGridDO vertexDO in VertexDOList)
                {
                    vertexDO.SwitchOn();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditFigure != null)
                {
                    EditFigure.Recalculate();
                }
                if (PointHandleList != null)
                {
                    foreach (SlopeStabilityPolylinePointHandle handle in PointHandleList)
                    {
                        handle.Recalculate();
                    }
                }
                foreach (SlopeStabilityVertexGridDO vertexDO in VertexDOList)
                {
                    vertexDO.SwitchOff();
                }
            }
        }

        /// <summary>
        /// Detaches the internal canvases from the given canvases and from the stored external
        /// ones, then destroys both figures. Connected vertex DOs are only dropped from the list
        /// here, not destroyed.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (ViewFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewFigure.Destroy();
            }
            if (EditFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditFigure.Destroy();
            }
            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
            VertexDOList.Clear();
        }


        #region Edit Handler

        // polyline point handles
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas,
                Canvas overlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            // Creates one handle per entry of PolylinePointGrids, carrying its index i. Each
            // handle gets its own DragAndDrop whose source object carries the transfer object, the
            // index, false for OnlyNS, and the handle. With a null transfer object, the list stays
            // empty.
            PointHandleList = new List<SlopeStabilityPolylinePointHandle>();
            if (slopeStabilityAnalysisPropertyTO != null)
            {
                PointHandleList = new List<SlopeStabilityPolylinePointHandle>();
                SlopeStabilityPolylinePointHandle handle = null;
                for (int i = 0; i < slopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count; i++)
                {
                    handle = new SlopeStabilityPolylinePointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, i,
                                slopeStabilityAnalysisPropertyTO);
                    PointHandleList.Add(handle);
                    var dd = new DragAndDrop();
                    dd.Init(new SlopeStabilityPolylineSourceObject(slopeStabilityAnalysisPropertyTO, i, false, handle), handle.Shape,
                        this.Canvas.Parent as Canvas,
                        PointHandleForPolyline_StartDragInit, PointHandleForPolyline_DragOver, PointHandleForPolyline_Drop,
                        PointHandleForPolyline_DragAndDropFinished, Cursors.SizeAll);
                }
            }
        }

        /// <summary>
        /// Computes the bounds for the vertex about to move. X defaults to the model's XMin..XMax,
        /// and Z ranges from the model's ZMin up to the top-line Z at the mouse X. An inner vertex
        /// is limited in X by its neighbours: with four points, dragging index 2 keeps X between
        /// points 1 and 3. The first and last vertices get EditMinZ set equal to EditMaxZ, so their
        /// Z is pinned to the top line.
        /// </summary>
        public bool PointHandleForPolyline_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SlopeStabilityPolylineSourceObject = dragSourceObject as SlopeStabilityPolylineSourceObject;

            EditMaxX = ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value;
            EditMinX = ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value;
            // The mouse position is converted from screen to model X before the top line is
            // sampled.
            EditMaxZ = PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X));
            EditMinZ = ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value;

            if (SlopeStabilityPolylineSourceObject.PointIndex > 0)
            {
                EditMinX = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[SlopeStabilityPolylineSourceObject.PointIndex - 1].Point.X.Value.Value;
            }
            else
            {
                EditMinZ = EditMaxZ;
            }

            if (SlopeStabilityPolylineSourceObject.PointIndex < SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count - 1)
            {
                EditMaxX = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[SlopeStabilityPolylineSourceObject.PointIndex + 1].Point.X.Value.Value;
            }
            else
            {
                EditMinZ = EditMaxZ;
            }

            // Marks the handle as being dragged; DragAndDropFinished restores the normal brush.
            SlopeStabilityPolylineSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Converts the mouse position to model X and Z, snaps both unless Control is the only
        /// modifier held (Control with Shift still snaps), then clamps X and Z to the bounds set at
        /// drag start.
        /// </summary>
        public bool PointHandleForPolyline_DragOver(object sender, DragEventArgs e)
        {
            double newXD = e.GetPosition(EditCanvas).X;
            double newZD = e.GetPosition(EditCanvas).Y;

            double newX = GeometryInfo.XStoXP(newXD);
            double newZ = GeometryInfo.YStoZP(newZD);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            EditNewX = newX;
            EditNewZ = newZ;

            // These control are needed to contain the drag into the current slot
            // Maxima and Minima are passed in Drag and Drop mechanism and computed there

            if (EditNewX < EditMinX)
                EditNewX = EditMinX;
            else if (EditNewX > EditMaxX)
                EditNewX = EditMaxX;

            // End points follow the top line at their current X.
            if (SlopeStabilityPolylineSourceObject.PointIndex == 0 ||
                SlopeStabilityPolylineSourceObject.PointIndex == SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count - 1)
            {
                // Because min and max are recomputed as the same top-line Z at the clamped X, any
                // Z from the mouse is replaced and the end vertex slides along the top line.
                EditMaxZ = PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, EditNewX);
                EditMinZ = EditMaxZ;
            }

            // For inner vertices, the upper Z bound is still the top-line Z sampled at drag start.
            // For example, with ZMin -20 and a top-line Z of 0, a mouse Z of 3 becomes 0 and a
            // mouse Z of -25 becomes -20.
            if (EditNewZ > EditMaxZ)        //è rovesciato perchè la z nel pgd è crescente verso il basso
                EditNewZ = EditMaxZ;        // quindi se sposto in giù la mousepad diminuisce e nuova posiziona va in giù
            else if (EditNewZ < EditMinZ)   // e quindi è il contrario qui
                EditNewZ = EditMinZ;

            // Replaces the point at the dragged index with a new PointXZ holding the clamped
            // values.
            SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[SlopeStabilityPolylineSourceObject.PointIndex].Point = new PointXZ(EditNewX, EditNewZ);
            ///Nachfolgende Zeile wird in dieser Weise gebraucht, damit Änderungen am DragHandle auch am ganzen Pfad
            ///          sichtbar werden.
            SlopeStabilityPolylineSourceObject.SlopeStabilityAnalysisPropertyTO.PolylinePointGrids =
                    new List<PointGrid>(SlopeStabilityAnalysisPropertyTO.PolylinePointGrids);
            // Moves the handle's centre to the clamped position so the handle follows the polyline
            // rather than the raw mouse.
            SlopeStabilityPolylineSourceObject.Handle.CenterP.X.Value = EditNewX;
            SlopeStabilityPolylineSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // Redraws figures and handles on every move, so the polyline updates live while
            // dragging.
            Recalculate();
            return true;
        }

        public bool PointHandleForPolyline_Drop(object sender, DragEventArgs e)
        {
            // Only the drop registers a command. The intermediate moves changed the transfer
            // object alone, so the whole drag is recorded as one modification.
            CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityAnalysisPropertyTO));
            return true;
        }

        public bool PointHandleForPolyline_DragAndDropFinished()
        {
            // Reverts the brush set in StartDragInit and redraws in the final state.
            this.SlopeStabilityPolylineSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Starts as accepted and only ever turns false; every check runs. If movingPoint equals
        /// PointA (by ==), it needs A.X greater than B.X and C.X and A.Z greater than C.Z and D.Z.
        /// If it equals PointC, it needs C.X less than A.X and D.X and C.Z less than A.Z and B.Z.
        /// For any moving point, A sharing X with B or C, or Z with C or D, rejects. Example:
        /// A=(10,5), C=(2,1) passes those A/C checks, but moving A to B's X rejects.
        /// </summary>
        private bool IsPointAccettable(PointXZ movingPoint, SlopeStabilityAnalysisPropertyTO property)
        {
            bool ret = true;
            #region il caso del primo punto 
            if (movingPoint == property.PointA)
            {
                if (movingPoint.X.Value.Value <= property.PointB.X.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.X.Value.Value <= property.PointC.X.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.Z.Value.Value <= property.PointC.Z.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.Z.Value.Value <= property.PointD.Z.Value.Value)
                {
                    ret = false;
                }

            }
            #endregion

            #region il caso del terzo punto  


            if (movingPoint == property.PointC) //terzo punto 
            {
                if (movingPoint.X.Value.Value >= property.PointA.X.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.X.Value.Value >= property.PointD.X.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.Z.Value.Value >= property.PointA.Z.Value.Value)
                {
                    ret = false;
                }
                if (movingPoint.Z.Value.Value >= property.PointB.Z.Value.Value)
                {
                    ret = false;
                }


            }



            #endregion
            #region se c'è sovrapposizione
            if (property.PointA.X.Value.Value - property.PointB.X.Value.Value == 0)
            {
                ret = false;
            }

            if (property.PointA.X.Value.Value - property.PointC.X.Value.Value == 0)
            {
                ret = false;
            }
            if (property.PointA.Z.Value.Value - property.PointC.Z.Value.Value == 0)
            {
                ret = false;
            }
            if (property.PointA.Z.Value.Value - property.PointD.Z.Value.Value == 0)
            {
                ret = false;
            }
            #endregion 

            return ret;
        }

        #endregion


    }


    /// <summary>
    /// Carries one drag's context from the DragAndDrop helper to the callbacks: the shared transfer
    /// object, the vertex index, the OnlyNS flag (passed as false by CreateEditHandler) and the
    /// handle whose brush and centre are changed.
    /// </summary>
    public class SlopeStabilityPolylineSourceObject
    {
        public SlopeStabilityPolylineSourceObject(
                SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int indexInPointList,
                bool onlyNS, BasePointHandle handle)
        {
            this.SlopeStabilityAnalysisPropertyTO = slopeStabilityTO;
            this.PointIndex = indexInPointList;
            this.OnlyNS = onlyNS;
            this.Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }

        /// <summary>
        /// Immette das Element des PointLists mit dem aktuellen Punkt.
        /// </summary>
        public int PointIndex { get; set; }

        /// <summary>
        /// Aktueller Punkt kann nur horizontal vorwärts bezogen auf den Punktindex wandern.
        /// </summary>
        public bool OnlyNS { get; set; }

        /// <summary>
        /// Ermöglicht den Zugriff auf den BaseHandle (hier Polyline-Punkte).
        /// </summary>
        public BasePointHandle Handle { get; set; }
    }

}
