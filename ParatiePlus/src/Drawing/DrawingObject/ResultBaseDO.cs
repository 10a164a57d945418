/*
 * Draws one result diagram, a polygon of values along depth Z beside a wall. It places its own
 * child canvases inside the canvases it is given. On screen it keeps separate view and edit
 * layers, plus a move handle and a scale handle the user drags. The shared ParatieResultViewInfo
 * holds the horizontal offset DeltaX and the value-to-x factor. GetXPOnView turns values into x
 * with it, and the drag handlers rewrite it and then call Recalculate. Callers must construct,
 * then set ViewInfo and, if needed, HideGridText, and only then call InitAfterConstructor.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using OxyPlot;
using ParatieAnalysis;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultBaseDO));

        /// <summary>
        /// Passed to both polygon figures and both grids. When true, positive left-leg values are
        /// treated as the negative side when both legs are present. The constructor overwrites this
        /// initial value with its argument.
        /// </summary>
        private readonly bool invertLeftResults = true;

        private GeometryInfo GeometryInfo { get; set; }
        private Canvas ExternalParentCanvas { get; set; }

        public ResultGrid ViewResultGrid { get; set; }
        public ResultAxisX ResultAxisX;
        public List<ZValuePair> LeftResultList;
        public List<ZValuePair> RightResultList;
        public Wall Wall;
        public string Name;
        public string Uom;
        public string ExtraTitle;
        public bool HideGridText;

        private bool IsEnvelope { get; set; }

        /// <summary>
        /// The view figure is drawn on ViewCanvas. The edit figure is drawn on EditCanvas and is
        /// created only outside the printable version.
        /// </summary>
        protected ResultPolygonFigure ViewResultBaseFigure;
        protected ResultPolygonFigure EditResultBaseFigure;

        private Canvas ViewCanvas { get; set; }
        private Canvas SensitiveCanvas { get; set; }
        private Canvas EditCanvas { get; set; }
        private Canvas OverlayedInfoCanvas { get; set; }

        public ResultMoveHandle MoveHandle;
        public ResultScaleHandle ScaleHandle;

        private Util.GraphicOptions _graphicOptions { get; set; }

        private ResultGrid EditResultGrid { get; set; }
        /// <summary>
        /// The base constructor puts a default instance here. Derived constructors replace it
        /// before calling InitAfterConstructor.
        /// </summary>
        public ParatieResultViewInfo ViewInfo;
        private DoubleMinMax minMaxValues = null;
        /// <summary>
        /// Cached on first read, so later changes to the result lists are not reflected. When both
        /// lists are empty or null it stays null and every read returns null.
        /// </summary>
        public DoubleMinMax MinMaxValues
        {
            get
            {
                if (minMaxValues == null)
                {
                    // With both legs present, Min and Max hold magnitudes: Max is the largest
                    // positive-side value and Min the largest negative-side value. For example,
                    // right [3, -5] seeds (3,3) and then sets Min=5; left [4, -6] inverted sets
                    // Max=6, giving Min 5, Max 6.
                    if (LeftResultList != null && LeftResultList.Count != 0 &&
                            RightResultList != null && RightResultList.Count != 0)
                    {
                        foreach (ZValuePair result in RightResultList)
                        {
                            double value = Math.Abs(result.Value);
                            // The first right value seeds both bounds with its magnitude, whatever
                            // its sign.
                            if (minMaxValues == null)
                                minMaxValues = new DoubleMinMax(value, value);
                            else if (result.Value > 0 && value > minMaxValues.Max)
                                minMaxValues.Max = value;
                            else if (result.Value < 0 && value > minMaxValues.Min)
                                minMaxValues.Min = value;
                        }

                        foreach (ZValuePair result in LeftResultList)
                        {
                            double value = Math.Abs(result.Value);
                            // Inverted, a positive left value counts toward the Min side and a
                            // negative one toward Max, mirroring the left leg against the right.
                            if (invertLeftResults)
                            {
                                if (result.Value > 0 && value > minMaxValues.Min)
                                    minMaxValues.Min = value;
                                else if (result.Value < 0 && value > minMaxValues.Max)
                                    minMaxValues.Max = value;
                            }
                            else
                            {
                                if (result.Value > 0 && value > minMaxValues.Max)
                                    minMaxValues.Max = value;
                                else if (result.Value < 0 && value > minMaxValues.Min)
                                    minMaxValues.Min = value;
                            }
                        }
                    }
                    else if (LeftResultList != null && LeftResultList.Count != 0)
                    {
                        foreach (ZValuePair result in LeftResultList)
                        {
                            double value = result.Value;
                            if (minMaxValues == null)
                                minMaxValues = new DoubleMinMax(value, value);
                            else if (value > minMaxValues.Max)
                                minMaxValues.Max = value;
                            else if (value < minMaxValues.Min)
                                minMaxValues.Min = value;
                        }
                    }
                    else if (RightResultList != null && RightResultList.Count != 0)
                    {
                        foreach (ZValuePair result in RightResultList)
                        {
                            double value = result.Value;
                            if (minMaxValues == null)
                                minMaxValues = new DoubleMinMax(value, value);
                            else if (value > minMaxValues.Max)
                                minMaxValues.Max = value;
                            else if (value < minMaxValues.Min)
                                minMaxValues.Min = value;
                        }
                    }
                }

                return minMaxValues;
            }
        }

        /// <summary>
        /// Returns the signed smallest and largest Value of one list, for example [4, -1, 7] gives
        /// (-1, 7). An empty list gives (0, 0), and a null list throws on Count.
        /// </summary>
        public DoubleMinMax MinMaxValuesOnList(List<ZValuePair> list)
        {
            DoubleMinMax minMaxValues = new DoubleMinMax(0, 0);
            if (list.Count > 0)
            {
                minMaxValues.Min = minMaxValues.Max = list[0].Value;
                foreach (ZValuePair result in list)
                {
                    if (result.Value < minMaxValues.Min)
                        minMaxValues.Min = result.Value;
                    if (result.Value > minMaxValues.Max)
                        minMaxValues.Max = result.Value;
                }
            }
            return minMaxValues;
        }

        private DoubleMinMax minMaxZ = null;
        /// <summary>
        /// Cached on first read. It spans the Z of all points of both legs, and the sentinel
        /// starting values fall back to 0 when there are no points, giving (0, 0).
        /// </summary>
        public DoubleMinMax MinMaxZ
        {
            get
            {
                if (minMaxZ == null)
                {
                    minMaxZ = new DoubleMinMax(double.MaxValue, double.MinValue);
                    if (LeftResultList != null)
                    {
                        foreach (ZValuePair resultZ in LeftResultList)
                        {
                            double z = resultZ.Z;
                            if (z > minMaxZ.Max)
                                minMaxZ.Max = z;
                            if (z < minMaxZ.Min)
                                minMaxZ.Min = z;
                        }
                    }
                    if (RightResultList != null)
                    {
                        foreach (ZValuePair resultZ in RightResultList)
                        {
                            double z = resultZ.Z;
                            if (z > minMaxZ.Max)
                                minMaxZ.Max = z;
                            if (z < minMaxZ.Min)
                                minMaxZ.Min = z;
                        }
                    }

                    if (minMaxZ.Min == double.MaxValue)
                        minMaxZ.Min = 0;
                    if (minMaxZ.Max == double.MinValue)
                        minMaxZ.Max = 0;
                }

                return minMaxZ;
            }
        }

        public ResultBaseDO(Util.GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList,
            Wall wall, string name, string uom, string extraTitle, bool IsEnvelope, GraphicOptions graphicOptions, bool invertLeftResult = true)
        {
            this.GeometryInfo = geometryInfo;
            // The parent canvas, when it is a Canvas, becomes the container the drag-and-drop
            // helpers track; otherwise null is passed to them.
            this.ExternalParentCanvas = externalViewCanvas.Parent != null && externalViewCanvas.Parent is Canvas ? externalViewCanvas.Parent as Canvas : null;
            // Both legs are stored sorted by descending Z. A null list becomes an empty one, so
            // later code sees null lists only if the public fields are reassigned.
            this.LeftResultList = sortByZ(leftResultList);
            this.RightResultList = sortByZ(rightResultList);
            this.Wall = wall;
            this.Name = name;
            this.Uom = uom;
            this.ExtraTitle = extraTitle;
            this.IsEnvelope = IsEnvelope;
            this.invertLeftResults = invertLeftResult;
            this._graphicOptions = graphicOptions;

            // The printable version creates only the view canvas, so SensitiveCanvas, EditCanvas
            // and OverlayedInfoCanvas stay null. The view figure then gets a null sensitive
            // canvas.
            ViewCanvas = new Canvas();
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                SensitiveCanvas = new Canvas();
                EditCanvas = new Canvas();
                OverlayedInfoCanvas = new Canvas();
            }

            ViewResultBaseFigure = new ResultPolygonFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, graphicOptions, invertLeftResults);
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure = new ResultPolygonFigure(GeometryInfo, EditCanvas, EditCanvas, this, graphicOptions, invertLeftResults);

            externalViewCanvas.Children.Add(ViewCanvas);
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Only the sensitive target may be null; the edit and overlay canvases must be
                // supplied when not printing.
                if (externalSensitiveCanvas != null)
                    externalSensitiveCanvas.Children.Add(SensitiveCanvas);
                externalEditCanvas.Children.Add(EditCanvas);
                externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

                // Run after the child canvases are attached, so the selection state is known
                // before the first Recalculate picks which layer to show.
                ViewResultBaseFigure.CheckSelected();
                EditResultBaseFigure.CheckSelected();
            }

            ViewInfo = new ParatieResultViewInfo();
        }

        /// <summary>
        /// Must follow the derived constructor's ViewInfo assignment. HideGridText must be set
        /// before this call, because it decides here whether titles are passed to the axis and
        /// grids or left blank.
        /// </summary>
        public void InitAfterConstructor()
        {
            string name = string.Empty, uom = string.Empty, extraTitle = string.Empty;
            if (!HideGridText)
            {
                name = Name;
                uom = Uom;
                extraTitle = ExtraTitle;
            }

            if (!_graphicOptions.IsGraphAPrintableVersion)
            {
                // Handles are made only when some data exists. This also keeps MinMaxValues, which
                // CreateEditHandler reads, from being null.
                if ((LeftResultList != null && LeftResultList.Count > 0) || (RightResultList != null && RightResultList.Count > 0))
                    CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas);
            }

            if (_graphicOptions.DrawGraphAxisX)
                ResultAxisX = new ResultAxisX(GeometryInfo, ViewCanvas, this, name, uom, extraTitle, IsEnvelope, _graphicOptions, true);

            // The view grid and edit grid are built with the same ViewInfo instance, so a drag
            // that changes DeltaX or the factor shows in both.
            ViewResultGrid = new ResultGrid(GeometryInfo, ViewInfo, ViewCanvas, this, name, uom, extraTitle, IsEnvelope, _graphicOptions, false, invertLeftResults);

            if (!_graphicOptions.IsGraphAPrintableVersion)
                EditResultGrid = new ResultGrid(GeometryInfo, ViewInfo, EditCanvas, this, name, uom, extraTitle, IsEnvelope, _graphicOptions, true, invertLeftResults);
        }

        private Action callbackRecalculate = null;
        /// <summary>
        /// Write-only hook, invoked at the start of every Recalculate before any redrawing.
        /// </summary>
        public Action CallbackRecalculate { set => callbackRecalculate = value; }
        /// <summary>
        /// Both handles sit on the diagram's left edge, at DeltaX + GetXPOnView(minX). For example,
        /// with wall x 10, factor 0.5, DeltaX 2 and CalculateMinXMaxX returning 40, minX is -40 and
        /// the x is 2 + (10 - 20) = -8.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas)
        {
            double deltaX = ViewInfo.DeltaX;
            double minX = -ResultAxisX.CalculateMinXMaxX(this.MinMaxValues.Min);
            // The move handle sits at the top of the data, the ceiling of the highest Z.
            double maxZ = Math.Ceiling(this.MinMaxZ.Max);

            double pX = deltaX + GetXPOnView(minX);
            double pY = maxZ;
            PhysicalRect physicalRectMove = new PhysicalRect(new PhysicalLength(pX), new PhysicalLength(pY), new PhysicalLength(0.1), new PhysicalLength(0.1));

            MoveHandle = new ResultMoveHandle(geometryInfo, canvas, overlayedInfoCanvas, physicalRectMove, -20, -20, 10, 10);

            DragAndDrop dragAndDropMove = new DragAndDrop();
            dragAndDropMove.Init(new ResultMoveSourceObject(this.MoveHandle), this.MoveHandle.Shape, ExternalParentCanvas, MoveHandle_StartDragInit, MoveHandle_DragOver, MoveHandle_Drop, MoveHandle_DragAndDropFinished, Cursors.SizeWE);

            double pXPos = deltaX + GetXPOnView(minX);
            var extension = ServiceLocator.MainModelService.GetWallExtension(Wall);
            // The scale handle sits at mid-height of the wall extension; for an extension from 0
            // to -20 that is -10.
            double pYPos = extension.Item1.Value.Value + (extension.Item2.Value.Value - extension.Item1.Value.Value) / 2;
            PhysicalRect physicalRectScale = new PhysicalRect(new PhysicalLength(pXPos), new PhysicalLength(pYPos), new PhysicalLength(0.1), new PhysicalLength(0.1));

            ScaleHandle = new ResultScaleHandle(geometryInfo, canvas, overlayedInfoCanvas, physicalRectScale, -32, -05, 8, 10);

            DragAndDrop dragAndDropScale = new DragAndDrop();
            dragAndDropScale.Init(new ResultScaleSourceObject(this.ScaleHandle), this.ScaleHandle.Shape, ExternalParentCanvas, ScaleHandle_StartDragInit, ScaleHandle_DragOver, ScaleHandle_Drop, ScaleHandle_DragAndDropFinished, Cursors.SizeWE);
        }

        /// <summary>
        /// Shows either the view layer or the edit layer and refreshes only the parts on the
        /// visible one. In the printable version, only the view parts exist.
        /// </summary>
        public void Recalculate()
        {
            if (callbackRecalculate != null)
                callbackRecalculate();

            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                ViewCanvas.Visibility = Visibility.Visible;

                if (ViewResultBaseFigure != null) ViewResultBaseFigure.Recalculate();
                if (ResultAxisX != null) ResultAxisX.Recalculate();
                if (ViewResultGrid != null) ViewResultGrid.Recalculate();
            }
            else
            {
                // An unselected diagram shows the view and sensitive canvases; a selected one
                // swaps to the edit canvas with its grid and handles.
                if (!ViewResultBaseFigure.Selected)
                {
                    ViewCanvas.Visibility = Visibility.Visible;
                    SensitiveCanvas.Visibility = Visibility.Visible;
                    EditCanvas.Visibility = Visibility.Hidden;

                    if (ViewResultBaseFigure != null) ViewResultBaseFigure.Recalculate();
                    if (ResultAxisX != null) ResultAxisX.Recalculate();
                    if (ViewResultGrid != null) ViewResultGrid.Recalculate();
                }
                else
                {
                    ViewCanvas.Visibility = Visibility.Hidden;
                    SensitiveCanvas.Visibility = Visibility.Hidden;
                    EditCanvas.Visibility = Visibility.Visible;

                    if (EditResultBaseFigure != null) EditResultBaseFigure.Recalculate();
                    if (EditResultGrid != null) EditResultGrid.Recalculate();
                    if (MoveHandle != null) MoveHandle.Recalculate();
                    if (ScaleHandle != null) ScaleHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Refreshes the view parts whatever the selection and visibility, without calling the
        /// recalculate callback.
        /// </summary>
        public void ForceViewRecalculate()
        {
            if (ViewResultBaseFigure != null) ViewResultBaseFigure.Recalculate();
            if (ResultAxisX != null) ResultAxisX.Recalculate();
            if (ViewResultGrid != null) ViewResultGrid.Recalculate();
        }

        /// <summary>
        /// The canvas passed in should be the sensitive canvas given at construction, since this
        /// diagram's own SensitiveCanvas is removed from it.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (_graphicOptions.IsGraphAPrintableVersion)
            {
                if (ViewResultBaseFigure != null) ViewResultBaseFigure.Destroy();
            }
            else
            {
                if (ViewResultBaseFigure != null)
                {
                    sensitiveCanvas.Children.Remove(SensitiveCanvas);
                    ViewResultBaseFigure.Destroy();

                }
                if (EditResultBaseFigure != null) EditResultBaseFigure.Destroy();
                if (ResultAxisX != null) ResultAxisX.Destroy();
                if (ViewResultGrid != null) ViewResultGrid.Destroy();
                if (MoveHandle != null) MoveHandle.Destroy();
                if (ScaleHandle != null) ScaleHandle.Destroy();
            }
        }

        public double GetXPOnView(ZValuePair result)
        {
            return GetXPOnView(result.Value);
        }

        /// <summary>
        /// x = wall x + ValueToXFactor × value; e.g. wall x 5, factor 0.02, value 100 gives 7.
        /// DeltaX is not included, so callers add it themselves.
        /// </summary>
        public double GetXPOnView(double value)
        {
            return this.Wall.X.Value.Value + this.ViewInfo.ValueToXFactor * value;
        }

        /// <summary>
        /// Returns points in descending Z. When the input is already in that order, the same list
        /// instance is returned, not a copy; null gives a new empty list.
        /// </summary>
        public List<ZValuePair> sortByZ(List<ZValuePair> resultList)
        {
            List<ZValuePair> sortedList = new List<ZValuePair>();
            if (resultList != null)
            {
                //*************************************
                //Crea lista temporanea di supporto
                //ordinata per Z decrescente
                //*************************************
                List<Tuple<double, int>> tempZ = new List<Tuple<double, int>>();
                // Each tuple keeps a point's Z and its index in the input, so the reorder works on
                // indices and the points themselves are untouched.
                Tuple<double, int> swap = new Tuple<double, int>(0, 0);
                for (int i = 0; i < resultList.Count; i++)
                {
                    tempZ.Add(new Tuple<double, int>(resultList[i].Z, i));
                }
                bool ordinated = true;
                // This exchange sort does not keep the input order of equal Z values, which is why
                // the tie pass below runs after any reorder.
                for (int i = 0; i < tempZ.Count - 1; i++)
                {
                    for (int j = i + 1; j < tempZ.Count; j++)
                    {
                        if (tempZ[i].Item1 < tempZ[j].Item1)
                        {
                            ordinated = false; //lista iniziale già ordinata?
                            swap = tempZ[i];
                            tempZ[i] = tempZ[j];
                            tempZ[j] = swap;
                        }
                    }
                }
                if (!ordinated) //se lista NON ordinata
                {
                    for (int i = 0; i < tempZ.Count - 1; i++)
                    {
                        // For two points at the same Z, the pair is swapped when the first one's
                        // input index is not adjacent to its neighbour's, so consecutive output
                        // points stay consecutive in the input.
                        if (tempZ[i].Item1 == tempZ[i + 1].Item1)                               //se i due elementi hanno la stessa descending Z
                        {
                            if (tempZ[i].Item2 > 0) //se è positivo allora la exit la deve tirare il secondo elemento
                            {
                                if (i > 0 && Math.Abs(tempZ[i].Item2 - tempZ[i - 1].Item2) > 1)  //se il punto precedente non è immediatamente vicino allora time to swap
                                {
                                    swap = tempZ[i];
                                    tempZ[i] = tempZ[i + 1];
                                    tempZ[i + 1] = swap;
                                }
                            }
                            else if (i + 2 < tempZ.Count && Math.Abs(tempZ[i + 1].Item2 - tempZ[i + 2].Item2) > 1)  //se il punto seguente non è immediatamente vicino allora time to swap
                            {
                                swap = tempZ[i];
                                tempZ[i] = tempZ[i + 1];
                                tempZ[i + 1] = swap;
                            }
                        }
                    }
                    //popolo la lista ordinata secondo descending Z
                    for (int i = 0; i < tempZ.Count; i++)
                    {
                        sortedList.Add(resultList[tempZ[i].Item2]);
                    }
                }
                else
                {
                    sortedList = resultList;
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Shared by the move and scale drags; only one drag runs at a time, and each start handler
        /// resets it.
        /// </summary>
        private double EditStartMouseXP = 0;
        private double EditStartValueMoveXP = 0;
        private ResultMoveSourceObject ResultMoveSourceObject;
        public bool MoveHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.ResultMoveSourceObject = dragSourceObject as ResultMoveSourceObject;
            // The start mouse position and start DeltaX are saved so each DragOver can apply the
            // total displacement from the start, not an increment.
            this.EditStartMouseXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            this.EditStartValueMoveXP = this.ViewInfo.DeltaX;

            this.ResultMoveSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool MoveHandle_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double newXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            // Snapping is skipped only when Control alone is held; Control with another modifier
            // still snaps.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                newXP = GeometryInfo.SnapX(newXP);

            // For example, start DeltaX 2, start mouse 10, mouse now 13 gives DeltaX 5.
            this.ViewInfo.DeltaX = this.EditStartValueMoveXP + (newXP - this.EditStartMouseXP);

            double minX = -ResultAxisX.CalculateMinXMaxX(this.MinMaxValues.Min);
            // Both handles follow the new DeltaX so they stay on the diagram's left edge.
            this.ScaleHandle.PhysicalRect.X.Value = this.EditStartValueMoveXP + (newXP - this.EditStartMouseXP) + GetXPOnView(minX);
            this.MoveHandle.PhysicalRect.X.Value = this.EditStartValueMoveXP + (newXP - this.EditStartMouseXP) + GetXPOnView(minX);

            Recalculate();
            // Connected diagrams also redraw their related diagrams so those follow the move.
            if (this is ConnectedResultBaseDO)
                (this as ConnectedResultBaseDO).RecalculateRelatedDO();

            return true;
        }

        public bool MoveHandle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            return true;
        }

        public bool MoveHandle_DragAndDropFinished()
        {
            this.ResultMoveSourceObject.Handle.SetNormalBrush();

            return true;
        }

        private double EditStartValueScaleXP = 0;
        private ResultScaleSourceObject ResultScaleSourceObject;
        public bool ScaleHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.ResultScaleSourceObject = dragSourceObject as ResultScaleSourceObject;
            this.EditStartMouseXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            // The factor at the start is saved, because each DragOver scales from it rather than
            // from the previous step.
            this.EditStartValueScaleXP = this.ViewInfo.ValueToXFactor;

            this.ResultScaleSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool ScaleHandle_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double newXP = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                newXP = GeometryInfo.SnapX(newXP);

            // Positions at or right of the baseline, wall x + DeltaX, are ignored, so the ratio
            // below stays positive and the factor never becomes zero or flips sign.
            if (newXP >= this.Wall.X.Value.Value + this.ViewInfo.DeltaX)
                return true;

            // The new factor is the start factor scaled by the new distance from the baseline over
            // the start distance. For example, baseline 10, start mouse 6, factor 0.5, mouse at 8
            // gives 0.5 × (-2)/(-4) = 0.25.
            this.ViewInfo.ValueToXFactor = (newXP - this.ViewInfo.DeltaX - this.Wall.X.Value.Value) / (this.EditStartMouseXP - this.ViewInfo.DeltaX - this.Wall.X.Value.Value) * this.EditStartValueScaleXP;

            // The application service is told the new factor for this diagram at every move, not
            // only at the end of the drag.
            ServiceLocator.ApplicationService.UpdateFactorForResultType(this, this.ViewInfo.ValueToXFactor);
            double minX = -ResultAxisX.CalculateMinXMaxX(this.MinMaxValues.Min);
            this.ScaleHandle.PhysicalRect.X.Value = this.ViewInfo.DeltaX + GetXPOnView(minX);
            this.MoveHandle.PhysicalRect.X.Value = this.ViewInfo.DeltaX + GetXPOnView(minX); ;

            Recalculate();
            if (this is ConnectedResultBaseDO)
                (this as ConnectedResultBaseDO).RecalculateRelatedDO();

            return true;
        }

        public bool ScaleHandle_Drop(object sender, DragEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// The UPDATE_DIAGRAMS_SCALE message is sent once per drag, at the end, not on each move.
        /// </summary>
        public bool ScaleHandle_DragAndDropFinished()
        {
            this.ResultScaleSourceObject.Handle.SetNormalBrush();

            UserRequestTO ureq = new UserRequestTO(UserRequestTypeEnum.UPDATE_DIAGRAMS_SCALE);
            logger.Debug("EVENT SND - UserRequestTO (UPDATE_DIAGRAMS_SCALE) - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, ureq));

            return true;
        }
    }
}
