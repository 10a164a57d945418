/*
 * Draws a result diagram whose values are laid out along X, taken from a top list and a bottom
 * list of X/value pairs, for a model object. Values are turned into vertical positions by
 * GetZPOnView, using ViewInfo.ValueToZFactor plus the offset ViewInfo.DeltaZ. The constructor
 * builds the child canvases and polygon figures and attaches them to the caller's canvases.
 * InitAfterConstructor must then be called to add the edit handles, the axis and the grids.
 * Dragging the move handle changes DeltaZ and dragging the scale handle changes the factor, and
 * each drag step calls Recalculate. Recalculate shows either the plain view layer or the edit
 * layer, depending on whether the view figure is selected.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using ParatieAnalysis.Result;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBaseHorizontalDO
    {
        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(ResultBaseHorizontalDO));

        protected GeometryInfo GeometryInfo;
        /// <summary>
        /// Parent of the external view canvas when that parent is a Canvas, otherwise null; it is
        /// passed as the drag area to both handle drag-and-drop helpers.
        /// </summary>
        private Canvas ExternalParentCanvas;
        /// <summary>
        /// Stays null unless DrawGraphAxisX is set; Recalculate, ForceViewRecalculate and Destroy
        /// all skip it when it is null.
        /// </summary>
        public ResultAxisZ ResultAxisZ;

        /// <summary>
        /// The top list feeds MinMaxValues and is the only source of MinMaxX.
        /// </summary>
        public List<XValuePair> ResultListTop;
        public List<XValuePair> ResultListBottom;

        public Wall WallLeft;
        public Wall WallRight;

        public BaseModelObject BaseModelObject;

        public string Name;
        public string Uom;
        public string ExtraTitle;

        public bool HideGridText;

        /// <summary>
        /// Forwarded to the axis and both grids.
        /// </summary>
        private bool IsEnvelope;

        /// <summary>
        /// Forwarded to both figures, the axis and both grids.
        /// </summary>
        protected bool invertResults;

        /// <summary>
        /// The view figure draws into ViewCanvas and uses SensitiveCanvas as its second canvas; its
        /// Selected flag decides which layer Recalculate shows.
        /// </summary>
        protected HorizontalResultPolygonFigure ViewResultBaseFigure;
        /// <summary>
        /// Uses EditCanvas for both of its canvases and exists only in the non-printable case.
        /// </summary>
        protected HorizontalResultPolygonFigure EditResultBaseFigure;

        /// <summary>
        /// ViewCanvas is always created; the other three are created only when options are given
        /// and the graph is not printable, otherwise they stay null.
        /// </summary>
        protected Canvas ViewCanvas = null;
        protected Canvas SensitiveCanvas = null;
        protected Canvas EditCanvas = null;
        protected Canvas OverlayedInfoCanvas = null;

        public HorizontalResultGrid ViewResultGrid { get; set; } = null;

        /// <summary>
        /// Both handles are created by CreateEditHandler, so they exist only in the non-printable
        /// case.
        /// </summary>
        public ResultMoveHandle MoveHandle = null;
        public ResultScaleHandle ScaleHandle = null;

        private GraphicOptions _graphicOptions;

        private HorizontalResultGrid EditResultGrid = null;

        /// <summary>
        /// Holds the DeltaZ offset and the ValueToZFactor scale that are shared with the grids and
        /// changed by the handle drags.
        /// </summary>
        public ParatieHorizontalResultViewInfo ViewInfo;

        private DoubleMinMax minMaxValues = null;
        public DoubleMinMax MinMaxValues
        {
            get
            {
                // Computed once on first read and cached, so later changes to either list are not
                // reflected.
                if(minMaxValues == null)
                {
                    // When both lists are null the range is (0, 0).
                    minMaxValues = new DoubleMinMax(0, 0);
                    if (ResultListBottom != null && ResultListTop != null)
                    {
                        // Starts from the sentinel pair (MaxValue, MinValue) so the first value
                        // replaces both bounds. For example, top values 2 and -5 with bottom value
                        // 3 give Min -5 and Max 3. If the lists are empty, the sentinels remain.
                        minMaxValues = new DoubleMinMax(Double.MaxValue, Double.MinValue);

                        foreach (var zValuePair in ResultListTop)
                        {
                            double val = zValuePair.Value;
                            if (val > minMaxValues.Max)
                                minMaxValues.Max = val;
                            if (val < minMaxValues.Min)
                                minMaxValues.Min = val;
                        }

                        foreach (var zValuePair in ResultListBottom)
                        {
                            double val = zValuePair.Value;
                            if (val > minMaxValues.Max)
                                minMaxValues.Max = val;
                            if (val < minMaxValues.Min)
                                minMaxValues.Min = val;
                        }
                    }
                    else if (ResultListBottom != null)
                    {
                        minMaxValues = new DoubleMinMax(Double.MaxValue, Double.MinValue);

                        foreach (var zValuePair in ResultListBottom)
                        {
                            double val = zValuePair.Value;
                            if (val > minMaxValues.Max)
                                minMaxValues.Max = val;
                            if (val < minMaxValues.Min)
                                minMaxValues.Min = val;
                        }
                            
                    }
                    else if (ResultListTop != null)
                    {
                        minMaxValues = new DoubleMinMax(Double.MaxValue, Double.MinValue);

                        foreach (var zValuePair in ResultListTop)
                        {
                            double val = zValuePair.Value;
                            if (val > minMaxValues.Max)
                                minMaxValues.Max = val;
                            if (val < minMaxValues.Min)
                                minMaxValues.Min = val;
                        }
                    }
                }
                return minMaxValues;
            }
        }



        /// <summary>
        /// Returns the smallest and largest Value in the list. An empty list returns the sentinel
        /// pair (MaxValue, MinValue), and a null list throws at Count.
        /// </summary>
        public DoubleMinMax MinMaxValuesOnList(List<XValuePair> list)
        {
            DoubleMinMax minMaxValues = new DoubleMinMax(Double.MaxValue, Double.MinValue); 
            if (list.Count > 0)
            {
                minMaxValues.Min = minMaxValues.Max = list[0].Value;
                foreach (var valuePair in list)
                {
                    if (valuePair.Value < minMaxValues.Min)
                        minMaxValues.Min = valuePair.Value;
                    if (valuePair.Value > minMaxValues.Max)
                        minMaxValues.Max = valuePair.Value;
                }
            }
            return minMaxValues;
        }

        private DoubleMinMax minMaxX = null;
        /// <summary>
        /// X range of the top list only, cached on first read; the bottom list is ignored.
        /// </summary>
        public DoubleMinMax MinMaxX
        {
            get
            {
                if (minMaxX == null)
                {
                    minMaxX = new DoubleMinMax(Double.MaxValue, Double.MinValue);
                    if (ResultListTop != null)
                    {
                        foreach (var zValuePair in ResultListTop)
                        {
                            double val = zValuePair.X;
                            if (val > minMaxX.Max)
                                minMaxX.Max = val;
                            if (val < minMaxX.Min)
                                minMaxX.Min = val;
                        }
                    }
                    
                    // An empty or null top list leaves the sentinels, which are replaced by 0 so
                    // the range becomes (0, 0).
                    if (minMaxX.Min == Double.MaxValue)
                        minMaxX.Min = 0;
                    if (minMaxX.Max == Double.MinValue)
                        minMaxX.Max = 0;
                }
                return minMaxX;
            }
        }

        public ResultBaseHorizontalDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, List<XValuePair> resultList, List<XValuePair> resultListBottom, Wall wallLeft, Wall wallRight, BaseModelObject baseModelObject, string name, string uom, String extraTitle, bool invertResults, bool IsEnvelope, GraphicOptions graphicOptions)
        {
            GeometryInfo = geometryInfo;

            // The `is` test already fails on null, so a non-Canvas parent or a missing parent both
            // give null.
            ExternalParentCanvas = externalViewCanvas.Parent != null && externalViewCanvas.Parent is Canvas ? externalViewCanvas.Parent as Canvas : null;

            ResultListTop = resultList;
            ResultListBottom = resultListBottom;
            WallLeft = wallLeft;
            WallRight = wallRight;
            BaseModelObject = baseModelObject;
            Name = name;
            Uom = uom;
            ExtraTitle = extraTitle;
            this.IsEnvelope = IsEnvelope;
            this._graphicOptions = graphicOptions;
            this.invertResults = invertResults;

            ViewCanvas = new Canvas();

            // A printable graph gets only the view layer, with no hit, edit or overlay canvases.
            if (graphicOptions != null && graphicOptions.IsGraphAPrintableVersion == false)
            {
                SensitiveCanvas = new Canvas();
                EditCanvas = new Canvas();
                OverlayedInfoCanvas = new Canvas();
            }

            // In the printable case SensitiveCanvas is still null when it is passed here.
            ViewResultBaseFigure = new HorizontalResultPolygonFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, graphicOptions, invertResults);
            if (graphicOptions != null && graphicOptions.IsGraphAPrintableVersion == false)
            {
                EditResultBaseFigure = new HorizontalResultPolygonFigure(GeometryInfo, EditCanvas, EditCanvas, this, graphicOptions, invertResults);
            }

            // Attaches the new child canvases to the caller's layers; a null external sensitive
            // canvas is tolerated, but the edit and overlay canvases are required.
            externalViewCanvas.Children.Add(ViewCanvas);
            if (graphicOptions != null && graphicOptions.IsGraphAPrintableVersion == false)
            {
                if(externalSensitiveCanvas != null)
                    externalSensitiveCanvas.Children.Add(SensitiveCanvas);
                externalEditCanvas.Children.Add(EditCanvas);
                externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

                // Run only once both figures exist, in the non-printable case.
                ViewResultBaseFigure.CheckSelected();
                EditResultBaseFigure.CheckSelected();
            }

            ViewInfo = new ParatieHorizontalResultViewInfo();
        }

        /// <summary>
        /// Second stage of construction; call it once after the constructor and after setting
        /// HideGridText. It requires non-null graphic options.
        /// </summary>
        public void InitAfterConstructor()
        {
            string gridText = String.Empty;
            string gridUom = String.Empty;
            string gridExtraInfo = String.Empty;
            // When HideGridText is set, the axis and grids get empty strings instead of the name,
            // unit and extra title.
            if (!HideGridText)
            {
                gridText = Name;
                gridUom = Uom;
                gridExtraInfo = ExtraTitle;
            }


            if (_graphicOptions.IsGraphAPrintableVersion == false)
            {
                CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas);
            }

            if (_graphicOptions.DrawGraphAxisX)
            {
                ResultAxisZ = new ResultAxisZ(GeometryInfo, ViewCanvas, this, gridText, gridUom, gridExtraInfo, IsEnvelope, _graphicOptions, invertResults);
            }

            // The view grid is always built; the edit grid, built with the final flag set to true,
            // exists only in the non-printable case.
            ViewResultGrid = new HorizontalResultGrid(GeometryInfo, ViewInfo, ViewCanvas, this, gridText, gridUom, gridExtraInfo, IsEnvelope, _graphicOptions, invertResults, false);

            if (_graphicOptions.IsGraphAPrintableVersion == false)
            {
                EditResultGrid = new HorizontalResultGrid(GeometryInfo, ViewInfo, EditCanvas, this, gridText, gridUom, gridExtraInfo, IsEnvelope, _graphicOptions, invertResults, true);
            }
        }

        private Action callbackRecalculate;
        /// <summary>
        /// Write-only hook invoked at the start of every Recalculate, before anything is redrawn.
        /// </summary>
        public Action CallbackRecalculate
        {
            set
            {
                callbackRecalculate = value;
            }
        }

        /// <summary>
        /// Places the move handle at the diagram baseline and the scale handle at the
        /// largest-magnitude value, both at the largest X of the top list, and wires each handle to
        /// its drag callbacks.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas)
        {
            // Picks the extreme with the larger magnitude and, on a tie, picks Min. For Min -8 and
            // Max 5, quota becomes -8 and sign becomes -1, and after negation quota is 8. The
            // scale drag later uses sign to decide which side of the baseline is allowed.
            quota = Math.Abs(MinMaxValues.Max) > Math.Abs(MinMaxValues.Min) ? MinMaxValues.Max : MinMaxValues.Min;
            sign = quota < 0 ? -1 : 1;
            quota = - quota;

            double deltaQuota = ViewInfo.DeltaZ;

            ResultAxisZ.CalculateMinXMaxX(MinMaxValues.Min);


            double maxX = MinMaxX.Max;
            // Baseline height: the value 0 mapped to view height, shifted by the current offset.
            double maxZP = deltaQuota + GetZPOnView(0);
            var maxZPoint = new PhysicalRect(new PhysicalLength(maxX), new PhysicalLength(maxZP), new PhysicalLength(0.1), new PhysicalLength(0.1));
            MoveHandle = new ResultMoveHandle(geometryInfo, canvas, overlayedInfoCanvas, maxZPoint, 20, 20, 10, 10);
            DragAndDrop PanningPlan1DNsDND = new DragAndDrop();
            PanningPlan1DNsDND.Init(new HorizontalResultMoveSourceObject(MoveHandle), MoveHandle.Shape, ExternalParentCanvas, MoveHandle_StartDragInit, MoveHandle_DragOver, MoveHandle_Drop, MoveHandle_DragAndDropFinished, Cursors.SizeWE);


            double scaleHandleX = MinMaxX.Max;
            // Height of the value quota at the current scale and offset; the move drag repositions
            // this handle with the same formula.
            double minZP = deltaQuota + GetZPOnView(quota);
            var minZPoint = new PhysicalRect(new PhysicalLength(scaleHandleX), new PhysicalLength(minZP), new PhysicalLength(0.1), new PhysicalLength(0.1));
            ScaleHandle = new ResultScaleHandle(geometryInfo, canvas, overlayedInfoCanvas, minZPoint, 10, 0, 8, 10);
            DragAndDrop PanningPlan1ResultScaleDND = new DragAndDrop();
            PanningPlan1ResultScaleDND.Init(new HorizontalResultScaleSourceObject(ScaleHandle), ScaleHandle.Shape, ExternalParentCanvas, ScaleHandle_StartDragInit, ScaleHandle_DragOver, ScaleHandle_Drop, ScaleHandle_DragAndDropFinished, Cursors.SizeWE);

        }

        /// <summary>
        /// Redraws the diagram. In printable mode only the view parts are redrawn. Otherwise, the
        /// view and sensitive layers are shown while the figure is unselected, and the edit layer
        /// with its grid and handles is shown while it is selected.
        /// </summary>
        public void Recalculate()
        {
            if (callbackRecalculate != null)
                callbackRecalculate();

            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                if (ViewResultBaseFigure != null)
                {
                    ViewResultBaseFigure.Recalculate();
                }

                if (ResultAxisZ != null)
                {
                    ResultAxisZ.Recalculate();
                }

                if(ViewResultGrid != null)
                {
                    ViewResultGrid.Recalculate();
                }
            }
            else
            {
                if (ViewResultBaseFigure.Selected == false)
                {
                    ViewCanvas.Visibility = Visibility.Visible;
                    SensitiveCanvas.Visibility = Visibility.Visible;
                    EditCanvas.Visibility = Visibility.Collapsed;
                    if (ViewResultBaseFigure != null)
                    {
                        ViewResultBaseFigure.Recalculate();
                    }

                    if (ResultAxisZ != null)
                    {
                        ResultAxisZ.Recalculate();
                    }

                    if (ViewResultGrid != null)
                    {
                        ViewResultGrid.Recalculate();
                    }
                }
                else
                {
                    ViewCanvas.Visibility = Visibility.Collapsed;
                    SensitiveCanvas.Visibility = Visibility.Collapsed;
                    EditCanvas.Visibility = Visibility.Visible;
                    if (EditResultBaseFigure != null)
                    {
                        EditResultBaseFigure.Recalculate();
                    }
                    if (EditResultGrid != null)
                    {
                        EditResultGrid.Recalculate();
                    }
                    if (MoveHandle != null)
                    {
                        MoveHandle.Recalculate();
                    }
                    if (ScaleHandle != null)
                    {
                        ScaleHandle.Recalculate();
                    }
                }
            }
        }
        /// <summary>
        /// Redraws the view figure, axis and view grid regardless of selection, without invoking
        /// the callback or changing visibility.
        /// </summary>
        public void ForceViewRecalculate()
        {
            if (ViewResultBaseFigure != null)
            {
                ViewResultBaseFigure.Recalculate();
            }

            if (ResultAxisZ != null)
            {
                ResultAxisZ.Recalculate();
            }

            if (ViewResultGrid != null)
            {
                ViewResultGrid.Recalculate();
            }
        }

        /// <summary>
        /// sensitiveCanvas must be the canvas the sensitive layer was attached to, so that the
        /// layer can be removed from it.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                if (ViewResultBaseFigure != null)
                {
                    ViewResultBaseFigure.Destroy();
                }
            }
            else
            {
                if (ViewResultBaseFigure != null)
                {
                    sensitiveCanvas.Children.Remove(SensitiveCanvas);
                    ViewResultBaseFigure.Destroy();
                }
                if (EditResultBaseFigure != null)
                {
                    EditResultBaseFigure.Destroy();
                }

                if (ResultAxisZ != null)
                {
                    ResultAxisZ.Destroy();
                }

                if (ViewResultGrid != null)
                {
                    ViewResultGrid.Destroy();
                }

                if (MoveHandle != null)
                {
                    MoveHandle.Destroy();
                }
                if (ScaleHandle != null)
                {
                    ScaleHandle.Destroy();
                }
            }
        }

        public double GetZPOnView(ZValuePair result)
        {
            return GetZPOnView(result.Value);
        }

        /// <summary>
        /// Maps a value to a vertical position: for a Slab this is slab Z plus ValueToZFactor times
        /// the value, so Z 3, factor 0.1 and value 20 give 5. Any other model object gives 0.
        /// </summary>
        public double GetZPOnView(double value)
        {
            if (this.BaseModelObject is Slab)
            {
                Slab slab = (this.BaseModelObject as Slab);
                return slab.Z.Value.Value + ViewInfo.ValueToZFactor * value;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Drag state shared by both handles: the mouse height at drag start and the offset or
        /// factor it had then.
        /// </summary>
        private double EditStartMouseZP = 0;
        private double EditStartValueMoveZP = 0;
        private double EditStartValueScaleZP = 0;
        /// <summary>
        /// Set in CreateEditHandler and read by the drag handlers to position the scale handle and
        /// to limit scaling.
        /// </summary>
        private double quota;
        private int sign;
        private HorizontalResultMoveSourceObject ResultMoveSourceObject;
        private HorizontalResultScaleSourceObject ResultScaleSourceObject;
        public bool MoveHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            ResultMoveSourceObject = dragSourceObject as HorizontalResultMoveSourceObject;
            // Converts the screen Y of the pointer into a model height so that later positions can
            // be compared with it.
            EditStartMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartValueMoveZP = ViewInfo.DeltaZ;
            ResultMoveSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool MoveHandle_DragOver(object sender, DragEventArgs e)
        {
            double snapMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            // Snapping is skipped only when Control alone is held; any other modifier combination
            // still snaps.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
            {
                snapMouseZP = GeometryInfo.SnapZ(snapMouseZP);
            }
            // New offset is the starting offset plus the pointer travel. For example, start offset
            // 0.5, start mouse 2.0 and current mouse 2.3 give DeltaZ 0.8.
            ViewInfo.DeltaZ = EditStartValueMoveZP + (snapMouseZP - EditStartMouseZP);
            ScaleHandle.PhysicalRect.Z.Value = EditStartValueMoveZP + (snapMouseZP - EditStartMouseZP) + GetZPOnView(quota);
            MoveHandle.PhysicalRect.Z.Value = EditStartValueMoveZP + (snapMouseZP - EditStartMouseZP) + GetZPOnView(0);
            // Redraws immediately, so the diagram follows the pointer during the drag.
            Recalculate();
            return true;
        }

        public bool MoveHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }

        public bool MoveHandle_DragAndDropFinished()
        {
            ResultMoveSourceObject.Handle.SetNormalBrush();

            return true;
        }

        public bool ScaleHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            ResultScaleSourceObject = dragSourceObject as HorizontalResultScaleSourceObject;
            EditStartMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            // Remembers the scale factor at drag start; each drag step rescales from this value
            // rather than compounding.
            EditStartValueScaleZP = ViewInfo.ValueToZFactor;
            ResultScaleSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool ScaleHandle_DragOver(object sender, DragEventArgs e)
        {
            double snapMouseZP = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
            {
                snapMouseZP = GeometryInfo.SnapZ(snapMouseZP);
            }

            // Rejects a pointer that reaches or crosses the baseline: the pointer must stay above
            // it when sign is -1 and below it when sign is 1. The drag keeps going, but nothing
            // changes.
            if (sign == -1 ? (snapMouseZP <= GetZPOnView(0) + ViewInfo.DeltaZ) : (snapMouseZP >= GetZPOnView(0) + ViewInfo.DeltaZ))
                return true;

            // Scales by the ratio of the pointer's current distance from the baseline to its
            // distance at drag start. For example, baseline 1, DeltaZ 0, start mouse 5, current
            // mouse 7 and start factor 2 give 6 / 4 * 2 = 3.
            ViewInfo.ValueToZFactor = ((snapMouseZP - ViewInfo.DeltaZ) - GetZPOnView(0)) / ((EditStartMouseZP - ViewInfo.DeltaZ) - GetZPOnView(0)) * EditStartValueScaleZP;
            // Passes the new factor to the application service together with this diagram.
            ServiceLocator.ApplicationService.UpdateFactorForResultType(this, ViewInfo.ValueToZFactor);

            ScaleHandle.PhysicalRect.Z.Value = snapMouseZP;
            MoveHandle.PhysicalRect.Z.Value = snapMouseZP;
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
            // The scale-change request is broadcast once, when the drag ends, rather than on every
            // drag step.
            UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.UPDATE_DIAGRAMS_SCALE);
            logger.Debug("EVENT SND - UserRequestTO (UPDATE_DIAGRAMS_SCALE) - MODIFY");
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new Event.Event<UserRequestTO>(Event.EventType.MODIFY, userRequestTO));

            return true;
        }

    }
}
