/*
 * Draws one or more result series against a horizontal axis on WPF canvases. In the interactive
 * version it also adds an edit mode, where two drag handles shift and rescale the diagram. The
 * constructor builds the private view, sensitive, edit and overlay canvases and parents them under
 * the caller's canvases; a printable graph keeps only the view canvas. InitAfterConstructor then
 * adds the handles, axis and grids, and needs ViewInfo already set, because the handles are placed
 * from its offset and scale. Recalculate shows the view set or the edit set depending on whether
 * the view figure is selected, while the drag callbacks write DeltaZ and ValueToZFactor into the
 * shared ViewInfo before redrawing.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBaseMultipleHorizontalDO
    {
        #region Attributes
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        protected GeometryInfo GeometryInfo;

        // se il canvas padre è in drawTrack (e quindi ha un child canvas) ritorna il padre altrimenti null!
        private Canvas ExternalParentCanvas;

        /// <summary>
        /// Null unless DrawGraphAxisX was on when InitAfterConstructor ran; every use checks it for
        /// null first.
        /// </summary>
        public ResultMultipleAxisZ ResultAxisZ;

        /// <summary>
        /// Each inner list is one series of (X, Value) points; either outer list may be null, and
        /// null inner lists are skipped by the range getters.
        /// </summary>
        public List<List<CoordinateValuePair>> ResultListTop;
        public List<List<CoordinateValuePair>> ResultListBottom;

        public BaseModelObject BaseModelObject;
        public string Name;
        public string Uom;
        public List<string> ExtraTitle;
        /// <summary>
        /// Read only in InitAfterConstructor, so it must be set before that call; when true, the
        /// axis and grids get an empty name, unit and extra title list.
        /// </summary>
        public bool HideGridText = false;
        bool IsEnvelope;
        protected bool invertResults;
        /// <summary>
        /// Passed unchanged to the axis and to both grids.
        /// </summary>
        protected List<Brush> LegendBrushes;

        /// <summary>
        /// The view figure draws on ViewCanvas with SensitiveCanvas as its second canvas; the edit
        /// figure uses EditCanvas for both, exists only in the interactive graph, and the view
        /// figure's Selected flag decides which set Recalculate shows.
        /// </summary>
        protected HorizontalResultMultiplePolygonFigure ViewResultBaseFigure;
        protected HorizontalResultMultiplePolygonFigure EditResultBaseFigure;

        public HorizontalResultMultipleGrid ViewResultGrid { get; set; }
        protected Canvas ViewCanvas;
        protected Canvas SensitiveCanvas;
        protected Canvas EditCanvas;
        protected Canvas OverlayedInfoCanvas;

        /// <summary>
        /// Both handles are built only for the interactive graph, inside InitAfterConstructor.
        /// </summary>
        public ResultMoveHandle MoveHandle;
        public ResultScaleHandle ScaleHandle;

        GraphicOptions _graphicOptions;
        private HorizontalResultMultipleGrid EditResultGrid;

        /// <summary>
        /// A fresh instance is made at the end of the constructor; the drag handlers change its
        /// DeltaZ and ValueToZFactor, which GetZPOnView and the handle positions depend on.
        /// </summary>
        public ParatieHorizontalResultViewInfo ViewInfo;

        private DoubleMinMax minMaxValues;
        /// <summary>
        /// Computed on the first read and cached in minMaxValues, so later changes to either list
        /// are not seen. Both lists null gives 0..0; otherwise the scan starts at
        /// MaxValue..MinValue and keeps that pair when no point exists. Example: Top {2, -1} and
        /// Bottom {7} give -1..7.
        /// </summary>
        public DoubleMinMax MinMaxValues
        {
            get
            {
                if (minMaxValues == null)
                {
                    minMaxValues = new DoubleMinMax(0, 0);

                    // The three branches scan top then bottom, only bottom, or only top.
                    if (ResultListBottom != null && ResultListTop != null)
                    {
                        minMaxValues = new DoubleMinMax(double.MaxValue, double.MinValue);
                        foreach (var singleResult in ResultListTop)
                        {
                            if (singleResult != null)
                            {
                                foreach (var crd in singleResult)
                                {
                                    double d = crd.Value;
                                    if (d > minMaxValues.Max)
                                        minMaxValues.Max = d;
                                    if (d < minMaxValues.Min)
                                        minMaxValues.Min = d;
                                }
                            }
                        }
                        foreach (var singleResult in ResultListBottom)
                        {
                            if (singleResult != null)
                            {
                                foreach (var crd in singleResult)
                                {
                                    double d = crd.Value;
                                    if (d > minMaxValues.Max)
                                        minMaxValues.Max = d;
                                    if (d < minMaxValues.Min)
                                        minMaxValues.Min = d;
                                }
                            }
                        }
                    }
                    else if (ResultListBottom != null)
                    {
                        minMaxValues = new DoubleMinMax(double.MaxValue, double.MinValue);
                        foreach (var singleResult in ResultListBottom)
                        {
                            if (singleResult != null)
                            {
                                foreach (var crd in singleResult)
                                {
                                    double d = crd.Value;
                                    if (d > minMaxValues.Max)
                                        minMaxValues.Max = d;
                                    if (d < minMaxValues.Min)
                                        minMaxValues.Min = d;
                                }
                            }
                        }
                    }
                    else if (ResultListTop != null)
                    {
                        minMaxValues = new DoubleMinMax(double.MaxValue, double.MinValue);
                        foreach (var singleResult in ResultListTop)
                        {
                            if (singleResult != null)
                            {
                                foreach (var crd in singleResult)
                                {
                                    double d = crd.Value;
                                    if (d > minMaxValues.Max)
                                        minMaxValues.Max = d;
                                    if (d < minMaxValues.Min)
                                        minMaxValues.Min = d;
                                }
                            }
                        }
                    }
                }

                return minMaxValues;
            }
        }

        /// <summary>
        /// Min and Max are taken over every inner list. Example: lists {1, 5} and {3, 4} give
        /// 1..5. An empty or all-empty list returns MaxValue..MinValue.
        /// </summary>
        public DoubleMinMax MinMaxValuesOnList(List<List<CoordinateValuePair>> list)
        {
            // Unlike MinMaxValues, this is not cached, and the outer list must not be null, since
            // foreach over null throws.
            var minMax = new DoubleMinMax(double.MaxValue, double.MinValue);
            foreach (var singleResult in list)
            {
                if (singleResult != null && singleResult.Count > 0)
                {
                    foreach (CoordinateValuePair crd in singleResult)
                    {
                        if (crd.Value < minMax.Min)
                            minMax.Min = (double)crd.Value;
                        if (crd.Value > minMax.Max)
                            minMax.Max = (double)crd.Value;
                    }
                }
            }
            return minMax;
        }

        private DoubleMinMax minMaxX;
        /// <summary>
        /// Cached range of X over ResultListTop only; ResultListBottom is never read here. Example:
        /// a single top point at X = 4 gives 4..4, and no top points give 0..0.
        /// </summary>
        public DoubleMinMax MinMaxX
        {
            get
            {
                if (minMaxX == null)
                {
                    minMaxX = new DoubleMinMax(double.MaxValue, double.MinValue);

                    if (ResultListTop != null)
                    {
                        foreach (var singleResult in ResultListTop)
                        {
                            if (singleResult != null)
                            {
                                foreach (var crd in singleResult)
                                {
                                    double d = crd.X;
                                    if (d > minMaxX.Max)
                                        minMaxX.Max = d;
                                    if (d < minMaxX.Min)
                                        minMaxX.Min = d;
                                }
                            }
                        }
                    }
                    // Min stays at MaxValue only when no point was read, and then Max also stays
                    // at MinValue, so both reset to 0 together.
                    if (minMaxX.Min == double.MaxValue)
                        minMaxX.Min = 0;
                    if (minMaxX.Max == double.MinValue)
                        minMaxX.Max = 0;
                }
                return minMaxX;
            }
        }
        #endregion Attributes

        #region Constructor
        /// <summary>
        /// Builds the private canvases and figures before parenting them under the caller's
        /// canvases. externalSensitiveCanvas may be null, but externalEditCanvas and
        /// externalOverlayedInfoCanvas are used without a check when the graph is interactive.
        /// Handles, axis and grids are left to InitAfterConstructor.
        /// </summary>
        public ResultBaseMultipleHorizontalDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            List<List<CoordinateValuePair>> resultList, List<List<CoordinateValuePair>> resultListBottom, BaseModelObject baseModelObject, string name, string uom, List<string> extraTitle,
            List<Brush> legendBrushes, bool invertResults, bool IsEnvelope, GraphicOptions graphicOptions)
        {
            this.GeometryInfo = geometryInfo;
            this.ExternalParentCanvas = (externalViewCanvas.Parent != null && externalViewCanvas.Parent is Canvas) ? externalViewCanvas.Parent as Canvas : null;
            this.ResultListTop = resultList;
            this.ResultListBottom = resultListBottom;
            this.BaseModelObject = baseModelObject;
            this.Name = name;
            this.Uom = uom;
            this.ExtraTitle = extraTitle;
            this.LegendBrushes = legendBrushes;
            this.IsEnvelope = IsEnvelope;
            this._graphicOptions = graphicOptions;
            this.invertResults = invertResults;

            //--- crea i canvas di appoggio per i diagrammi
            ViewCanvas = new Canvas();
            // A printable graph leaves SensitiveCanvas, EditCanvas and OverlayedInfoCanvas null,
            // so later code that touches them runs behind the same flag.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                SensitiveCanvas = new Canvas();
                EditCanvas = new Canvas();
                OverlayedInfoCanvas = new Canvas();
            }

            // For a printable graph, the view figure's second canvas is the null SensitiveCanvas.
            ViewResultBaseFigure = new HorizontalResultMultiplePolygonFigure(this.GeometryInfo, ViewCanvas, SensitiveCanvas, this, graphicOptions);
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure = new HorizontalResultMultiplePolygonFigure(this.GeometryInfo, EditCanvas, EditCanvas, this, graphicOptions);
            }

            //--- inserisce i canvas nella gerarchia di visualizzazione
            externalViewCanvas.Children.Add(ViewCanvas);

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                if (externalSensitiveCanvas != null)
                {
                    externalSensitiveCanvas.Children.Add(SensitiveCanvas);
                }
                externalEditCanvas.Children.Add(EditCanvas);
                externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

                ViewResultBaseFigure.CheckSelected();
                EditResultBaseFigure.CheckSelected();
            }

            // ViewInfo is created after the figures, which receive this object rather than the
            // view info itself.
            ViewInfo = new ParatieHorizontalResultViewInfo();
        }

        /// <summary>
        /// Second setup stage, to run once ViewInfo holds the wanted DeltaZ and ValueToZFactor,
        /// since the edit handles are placed from them. The axis is built only with DrawGraphAxisX
        /// on; the handles and edit grid are built only for the interactive graph. The final grid
        /// argument is false for the view grid and true for the edit grid.
        /// </summary>
        public void InitAfterConstructor()
        {
            string drawTextString = string.Empty;
            string drawTextUom = string.Empty;
            List<string> drawExtraTitle = new List<string>();
            if (!HideGridText)
            {
                drawTextString = Name;
                drawTextUom = Uom;
                drawExtraTitle = ExtraTitle;
            }

            if (!_graphicOptions.IsGraphAPrintableVersion)
                CreateEditHandler(this.GeometryInfo, this.EditCanvas, OverlayedInfoCanvas);

            if (_graphicOptions.DrawGraphAxisX)
                ResultAxisZ = new ResultMultipleAxisZ(this.GeometryInfo, this.ViewCanvas, this, drawTextString, drawTextUom, drawExtraTitle, LegendBrushes, IsEnvelope, _graphicOptions, invertResults);

            ViewResultGrid = new HorizontalResultMultipleGrid(this.GeometryInfo, ViewInfo, this.ViewCanvas, this, drawTextString, drawTextUom, drawExtraTitle, LegendBrushes, IsEnvelope, _graphicOptions, invertResults, false);
            if (!_graphicOptions.IsGraphAPrintableVersion)
                EditResultGrid = new HorizontalResultMultipleGrid(this.GeometryInfo, ViewInfo, this.EditCanvas, this, drawTextString, drawTextUom, drawExtraTitle, LegendBrushes, IsEnvelope, _graphicOptions, invertResults, true);
        }

        /// <summary>
        /// Set-only hook, run at the start of every Recalculate before any visibility change or
        /// redraw.
        /// </summary>
        private Action callbackRecalculate;
        public Action CallbackRecalculate
        {
            set
            {
                callbackRecalculate = value;
            }
        }
        #endregion Constructor

        #region ResultDiagramHandles
        /// <summary>
        /// Places the move handle at the right end of the top series, at the Z of the smallest
        /// value, and the scale handle at X = 0 on the baseline; both are shifted by DeltaZ.
        /// Example: DeltaZ 1, factor 0.01, smallest value -200 and top X from 0 to 12 put the move
        /// handle at (12, -1) and the scale handle at (0, 1). Each handle gets its own DragAndDrop,
        /// wired to the matching callbacks below.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas)
        {
            double initYValue = MinMaxValues.Min;

            double deltaZ = ViewInfo.DeltaZ;
            ResultMultipleAxisZ.CalculateMinXMaxX(this.MinMaxX.Min);

            // Reads the field directly; it was filled by the MinMaxX getter in the
            // CalculateMinXMaxX call above, so that call must come first.
            double maxX = minMaxX.Max;

            double moveHandleZ = deltaZ + GetZPOnView(initYValue);
            PhysicalRect physicalRect = new PhysicalRect(new PhysicalLength(maxX), new PhysicalLength(moveHandleZ), new PhysicalLength(0.1), new PhysicalLength(0.1));
            MoveHandle = new ResultMoveHandle(geometryInfo, canvas, overlayedInfoCanvas, physicalRect, 20, 20, 10, 10);

            DragAndDrop handleMove = new DragAndDrop();
            handleMove.Init(new HorizontalResultMultipleMoveSourceObject(MoveHandle), MoveHandle.Shape, ExternalParentCanvas,
                MoveHandle_StartDragInit, MoveHandle_DragOver, MoveHandle_Drop, MoveHandle_DragAndDropFinished, Cursors.SizeWE);

            double maxY = 0;
            // GetZPOnView(0) is 0 for any finite factor, so the scale handle sits at Z = deltaZ.
            double scaleHandleZ = deltaZ + GetZPOnView(maxY);
            physicalRect = new PhysicalRect(new PhysicalLength(0), new PhysicalLength(scaleHandleZ), new PhysicalLength(0.1), new PhysicalLength(0.1));
            ScaleHandle = new ResultScaleHandle(geometryInfo, canvas, overlayedInfoCanvas, physicalRect, 0, 10, 8, 10);

            DragAndDrop handleScale = new DragAndDrop();
            handleScale.Init(new HorizontalResultMultipleScaleSourceObject(ScaleHandle), ScaleHandle.Shape, ExternalParentCanvas,
                ScaleHandle_StartDragInit, ScaleHandle_DragOver, ScaleHandle_Drop, ScaleHandle_DragAndDropFinished, Cursors.SizeWE);
        }

        /// <summary>
        /// Runs the callback, then picks one of three cases. A printable graph redraws the view
        /// figure, axis and grid. An unselected interactive graph shows the view and sensitive
        /// canvases, hides the edit canvas and redraws the same three parts. A selected one does
        /// the reverse, redrawing the edit figure, edit grid and both handles; the axis is not
        /// redrawn in that case.
        /// </summary>
        public void Recalculate()
        {
            if (callbackRecalculate != null)
                callbackRecalculate();
            
            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                this.ViewCanvas.Visibility = Visibility.Visible;
                if (ViewResultBaseFigure != null)
                    ViewResultBaseFigure.Recalculate();
                if (ResultAxisZ != null)
                    ResultAxisZ.Recalculate();
                if (ViewResultGrid != null)
                    ViewResultGrid.Recalculate();
            }
            else if (!ViewResultBaseFigure.Selected)
            {
                this.ViewCanvas.Visibility = Visibility.Visible;
                this.SensitiveCanvas.Visibility = Visibility.Visible;
                this.EditCanvas.Visibility = Visibility.Hidden;
                if (ViewResultBaseFigure != null)
                    ViewResultBaseFigure.Recalculate();
                if (ResultAxisZ != null)
                    ResultAxisZ.Recalculate();
                if (ViewResultGrid != null)
                    ViewResultGrid.Recalculate();
            }
            else
            {
                this.ViewCanvas.Visibility = Visibility.Hidden;
                this.SensitiveCanvas.Visibility = Visibility.Hidden;
                this.EditCanvas.Visibility = Visibility.Visible;
                if (EditResultBaseFigure != null)
                    EditResultBaseFigure.Recalculate();
                if (EditResultGrid != null)
                    EditResultGrid.Recalculate();
                if (MoveHandle != null)
                    MoveHandle.Recalculate();
                if (ScaleHandle != null)
                    ScaleHandle.Recalculate();
            }
        }
        /// <summary>
        /// Redraws the view parts without running the callback or changing any visibility, so it
        /// works even while the edit set is shown.
        /// </summary>
        public void ForceViewRecalculate()
        {
            if (ViewResultBaseFigure != null)
                ViewResultBaseFigure.Recalculate();
            if (ResultAxisZ != null)
                ResultAxisZ.Recalculate();
            if (ViewResultGrid != null)
                ViewResultGrid.Recalculate();
        }
        
        /// <summary>
        /// For a printable graph, only the view figure is destroyed. Otherwise, SensitiveCanvas is
        /// removed from the children of sensitiveCanvas, so callers pass the canvas given as
        /// externalSensitiveCanvas. EditCanvas is removed from whatever Panel holds it, and the
        /// figures, axis, grids and handles are each destroyed behind a null check.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                if (ViewResultBaseFigure != null)
                    ViewResultBaseFigure.Destroy();
            }
            else
            {
                if (ViewResultBaseFigure != null)
                {
                    sensitiveCanvas.Children.Remove(SensitiveCanvas);
                    ViewResultBaseFigure.Destroy();
                }
                if (EditResultBaseFigure != null)
                    EditResultBaseFigure.Destroy();
                if (ResultAxisZ != null)
                    ResultAxisZ.Destroy();
                if (ViewResultGrid != null)
                    ViewResultGrid.Destroy();
                if (EditResultGrid != null)
                    EditResultGrid.Destroy();
                if (EditCanvas != null && EditCanvas.Parent is Panel)
                    ((Panel)EditCanvas.Parent).Children.Remove(EditCanvas);
                if (MoveHandle != null)
                    MoveHandle.Destroy();
                if (ScaleHandle != null)
                    ScaleHandle.Destroy();
            }
        }
        public double GetZPOnView(ZValuePair result)
        {
            return GetZPOnView(result.Value);
        }
        /// <summary>
        /// Converts a value to a Z offset from the baseline without DeltaZ, which callers add
        /// themselves. Example: factor 0.01 and value 250 give 2.5.
        /// </summary>
        public double GetZPOnView(double value)
        {
            return ViewInfo.ValueToZFactor * value;
        }

        /// <summary>
        /// Shared by the move and scale drags; each StartDragInit overwrites it.
        /// </summary>
        private double EditStartMouseZP;

        private double EditStartValueMoveZP;
        private HorizontalResultMultipleMoveSourceObject ResultMoveSourceObject;
        /// <summary>
        /// Records the mouse Z, converted from the Y position on EditCanvas, and the current
        /// DeltaZ, so DragOver applies the mouse travel as a delta. The wrapper's Handle is kept so
        /// DragAndDropFinished can restore its brush.
        /// </summary>
        public bool MoveHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            ResultMoveSourceObject = dragSourceObject as HorizontalResultMultipleMoveSourceObject;

            EditStartMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartValueMoveZP = ViewInfo.DeltaZ;
            ResultMoveSourceObject.Handle.SetDragBrush();
            return true;
        }
        /// <summary>
        /// Shifts the diagram by the mouse's Z travel since the drag began; holding Control alone
        /// skips snapping. Example: starting DeltaZ 1.0, starting mouse 3.0 and mouse now at 3.5
        /// give DeltaZ 1.5. Both handles then move to Z 1.5, since GetZPOnView(0) is 0, and
        /// Recalculate redraws with the new offset.
        /// </summary>
        public bool MoveHandle_DragOver(object sender, DragEventArgs e)
        {
            double mouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
                mouseZP = GeometryInfo.SnapZ(mouseZP);
            ViewInfo.DeltaZ = EditStartValueMoveZP + (mouseZP - EditStartMouseZP);

            ResultMultipleAxisZ.CalculateMinXMaxX(this.MinMaxValues.Min);

            ScaleHandle.PhysicalRect.Z.Value = EditStartValueMoveZP + (mouseZP - EditStartMouseZP) + GetZPOnView(0);
            MoveHandle.PhysicalRect.Z.Value = EditStartValueMoveZP + (mouseZP - EditStartMouseZP) + GetZPOnView(0);

            Recalculate();

            return true;
        }
        /// <summary>
        /// DragOver has already applied every change, so the drop itself does nothing.
        /// </summary>
        public bool MoveHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }
        public bool MoveHandle_DragAndDropFinished()
        {
            ResultMoveSourceObject.Handle.SetNormalBrush();
            return true;
        }

        private double EditStartValueScaleZP;

        private HorizontalResultMultipleScaleSourceObject ResultScaleSourceObject;
        /// <summary>
        /// Records the mouse Z and the current ValueToZFactor, which DragOver scales by the ratio
        /// of the two distances from the baseline.
        /// </summary>
        public bool ScaleHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            ResultScaleSourceObject = dragSourceObject as HorizontalResultMultipleScaleSourceObject;
            EditStartMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartValueScaleZP = ViewInfo.ValueToZFactor;
            ResultScaleSourceObject.Handle.SetDragBrush();
            return true;
        }
        /// <summary>
        /// Rescales by how far the mouse is from the baseline (DeltaZ) compared with where the drag
        /// began. Z values greater than or equal to the baseline are ignored and leave the factor
        /// unchanged. Example: baseline 2, drag begun at 1 with factor 0.01, mouse now at 0 gives
        /// (0-2)/(1-2)*0.01 = 0.02; both handles then follow the mouse to Z 0.
        /// </summary>
        public bool ScaleHandle_DragOver(object sender, DragEventArgs e)
        {
            double mouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
                mouseZP = GeometryInfo.SnapZ(mouseZP);
            if (mouseZP >= GetZPOnView(0) + ViewInfo.DeltaZ)
            {
                return true;
            }
            ViewInfo.ValueToZFactor = (mouseZP - ViewInfo.DeltaZ - GetZPOnView(0)) / (EditStartMouseZP - ViewInfo.DeltaZ - GetZPOnView(0)) * EditStartValueScaleZP;
            ScaleHandle.PhysicalRect.Z.Value = mouseZP;
            MoveHandle.PhysicalRect.Z.Value = mouseZP;

            Recalculate();

            return true;
        }
        public bool ScaleHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }
        public bool ScaleHandle_DragAndDropFinished()
        {
            ResultScaleSourceObject.Handle.SetNormalBrush();
            return true;
        }
        #endregion ResultDiagramHandles
    }

    /// <summary>
    /// Drag payloads wrapping a handle, so the StartDragInit callbacks can recover it through an as
    /// cast.
    /// </summary>
    public class HorizontalResultMultipleMoveSourceObject
    {
        public HorizontalResultMultipleMoveSourceObject(ResultMoveHandle handle)
        {
            Handle = handle;
        }
        public ResultMoveHandle Handle { get; set; }
    }
    public class HorizontalResultMultipleScaleSourceObject
    {
        public HorizontalResultMultipleScaleSourceObject(ResultScaleHandle handle)
        {
            Handle = handle;
        }
        public ResultScaleHandle Handle { get; set; }
    }
}
