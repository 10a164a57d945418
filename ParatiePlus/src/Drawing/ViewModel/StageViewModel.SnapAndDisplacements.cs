/*
 * Draws two overlays for a stage: a faint snap grid on GridCanvas and wall displacement result
 * graphs. DrawSnap turns the visible screen area, inset by the fit-to-view margins, into model
 * coordinates through _geometryInfo. It clamps that area to the parent's extents, aligns it to the
 * snap steps and adds one line per step. DrawResultDisplacements picks a design assumption and
 * collects the enabled displacement result types. For each type it asks a
 * ParatieDisplacementResultService for either an envelope over the selected assumptions and stages
 * or the current stage's results, then builds one ResultDisplacementsDO per wall into
 * ResultDisplacementsDOList. Both methods read _geometryInfo, _stage and _graphicOptions, so these
 * must be set before either is called.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

using GuiLabs.Undo;

using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.UI.ViewModel;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.DrawingObject;

using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region MEMBERS
        /// <summary>
        /// Method that draws the snapped grid
        /// </summary>
        public void DrawSnap()
        {
            // Nothing is drawn unless the snap-point option is on, and GridCanvas children are not
            // cleared here, only added to.
            if (_graphicOptions.DrawSnapPoint)
            {
                double screenWidth = View.ActualWidth;
                double screenHeight = View.ActualHeight;

                // The drawable area is the view minus a margin on each side; for example a width
                // of 800 with a margin of 20 leaves 760, so leftMargin is 20 and rightMargin is
                // 780.
                screenWidth -= 2 * FIT_TO_VIEW_MARGIN_X;
                screenHeight -= 2 * FIT_TO_VIEW_MARGIN_Y;

                double leftMargin = FIT_TO_VIEW_MARGIN_X;
                double rightMargin = FIT_TO_VIEW_MARGIN_X + screenWidth;
                double topMargin = FIT_TO_VIEW_MARGIN_Y;
                double bottomMargin = FIT_TO_VIEW_MARGIN_Y + screenHeight;
                // Snap step sizes in model units, read from the view settings; grid lines are
                // placed at whole multiples of these steps.
                double deltaX = ApplicationService.Setting.ViewSetting.SnapDeltaXP.Value.Value;
                double deltaZ = ApplicationService.Setting.ViewSetting.SnapDeltaZP.Value.Value;

                // The screen edge is clamped to the model extent, then divided by the step and
                // truncated toward zero before multiplying back. For example, an edge at 3.7 with
                // step 0.5 gives 7.4, then 7, so the line is at 3.5. A negative edge of -3.7 gives
                // -7, so the line is at -3.5.
                double firstX = (int)(Math.Max(_geometryInfo.XStoXP(leftMargin), _stage.Parent.XMin.Value.Value) / deltaX) * deltaX;
                double lastX = (int)(Math.Min(_geometryInfo.XStoXP(rightMargin), _stage.Parent.XMax.Value.Value) / deltaX) * deltaX;
                //Swap the z coordinates because the z space axis is flipped
                double firstZ = (int)(Math.Min(_geometryInfo.YStoZP(topMargin), _stage.Parent.ZMax.Value.Value) / deltaZ) * deltaZ;
                // Because screen Y grows downward, firstZ is the upper (larger) Z bound and lastZ
                // the lower one, which is why the horizontal loop runs from lastZ up to firstZ.
                double lastZ = (int)(Math.Max(_geometryInfo.YStoZP(bottomMargin), _stage.Parent.ZMin.Value.Value) / deltaZ) * deltaZ;

                // Vertical lines, one per X step, each spanning the full aligned Z range so the
                // grid forms a closed rectangle.
                for (double x = firstX; x <= lastX; x += deltaX)
                {
                    Line line = new Line();
                    line.X1 = _geometryInfo.XPtoXS(x);
                    line.X2 = _geometryInfo.XPtoXS(x);
                    line.Y1 = _geometryInfo.ZPtoYS(lastZ);
                    line.Y2 = _geometryInfo.ZPtoYS(firstZ);
                    // Alpha 64 of 255 makes the grey lines mostly transparent; a new brush is
                    // created for every line.
                    line.Stroke = new SolidColorBrush(Color.FromArgb(64, 128, 128, 128));

                    //Handle mouse events for snap lines
                    line.MouseEnter += (sender, arg) =>
                        GridLine.MouseAction(sender, arg, MainCanvas, GridCanvas);
                    line.MouseDown += (sender, arg) =>
                        GridLine.MouseAction(sender, arg, MainCanvas, GridCanvas);
                    // Both mouse events pass the main and grid canvases to GridLine.MouseAction,
                    // which receives the specific line as sender.
                    GridCanvas.Children.Add(line);
                }
                // Horizontal lines, one per Z step, each spanning from firstX to lastX so they
                // meet the vertical lines at the corners.
                for (double z = lastZ; z <= firstZ; z += deltaZ)
                {
                    Line line = new Line();
                    line.X1 = _geometryInfo.XPtoXS(firstX);
                    line.X2 = _geometryInfo.XPtoXS(lastX);
                    line.Y1 = _geometryInfo.ZPtoYS(z);
                    line.Y2 = _geometryInfo.ZPtoYS(z);
                    line.Stroke = new SolidColorBrush(Color.FromArgb(64, 128, 128, 128));

                    //Handle mouse events for snap lines
                    line.MouseEnter += (sender, arg) =>
                        GridLine.MouseAction(sender, arg, MainCanvas, GridCanvas);
                    line.MouseDown += (sender, arg) =>
                        GridLine.MouseAction(sender, arg, MainCanvas, GridCanvas);
                    GridCanvas.Children.Add(line);
                }
            }

        }

        /// <summary>
        /// Method that draw the results of Wall displacement.
        /// </summary>
        public void DrawResultDisplacements()
        {
            // A design assumption held by this view model takes precedence; the application's
            // current one is used only when it is null.
            DesignAssumption assumption = _currentDesignAssumption ?? ApplicationService.CurrentDesignAssumption;

            // The list is replaced on every call before any option check. It stays empty when
            // neither displacement type is enabled, when no assumption exists, or when no service
            // or walls are found.
            ResultDisplacementsDOList = new List<ResultDisplacementsDO>();
            if (_graphicOptions.Draw(ResultType.DISPLACEMENT) || _graphicOptions.Draw(ResultType.ZDISPLACEMENT))
            {
                if (assumption != null)
                {
                    //After deciding the result type with the selected option(e.g. deformation? PHc? slave?), select which method you have to call (GetParatieDisplacementResultService / GetDisplacementResult) 
                    List<ResultType> resultTypeList = new List<ResultType>();
                    // Either type, or both, may be selected; each selected type yields its own set
                    // of drawing objects per wall.
                    if (_graphicOptions.Draw(ResultType.DISPLACEMENT))
                    {
                        resultTypeList.Add(ResultType.DISPLACEMENT);
                    }

                    if (_graphicOptions.Draw(ResultType.ZDISPLACEMENT))
                    {
                        resultTypeList.Add(ResultType.ZDISPLACEMENT);
                    }

                    //Use envelope result on deformation graph
                    if (_graphicOptions.DrawEnvelopeResult)
                    {

                        // Each tuple pairs a design assumption id (Item1) with a stage id (Item2),
                        // as chosen for the envelope graph.
                        List<Tuple<int, int>> selectedDesignAssumptionIdAndStageIdList = ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;

                        List<int> selectedTempDesignAssumptionIdList = new List<int>();

                        if (selectedDesignAssumptionIdAndStageIdList != null)// if-statement for preventing null exception
                        {
                            foreach (Tuple<int, int> idSet in selectedDesignAssumptionIdAndStageIdList)// make selected DA id list
                            {
                                // Only distinct assumption ids are kept, in order of first
                                // appearance; for example pairs (1,3), (1,4), (2,3) give [1, 2].
                                if (!selectedTempDesignAssumptionIdList.Contains(idSet.Item1))
                                {
                                    selectedTempDesignAssumptionIdList.Add(idSet.Item1);
                                }
                            }
                        }



                        foreach (ResultType resultType in resultTypeList)
                        {
                            // The service is built from the distinct assumption ids, while the
                            // full id/stage pairs are given to UpdateEnvelope per wall below.
                            ParatieDisplacementResultService resultService = AnalysisService.GetParatieDisplacementResultServiceForEnvelope(_stage.Parent, selectedTempDesignAssumptionIdList, resultType, true);

                            if (resultService != null)
                            {
                                //Get a list of walls(normally only 1)
                                List<Wall> wallList = MainModelService.GetAllWallsByStage(_stage);
                                if (wallList != null)
                                {

                                    //Draw envelope graph for each walls (normally only 1)
                                    foreach (Wall wall in wallList)
                                    {
                                        // The envelope must be updated for a wall before
                                        // GetEnvelopeRight, GetEnvelopeLeft or GetEnvelopeMax are
                                        // read for that wall.
                                        resultService.UpdateEnvelope(wall.Id, selectedDesignAssumptionIdAndStageIdList); //  For make the envelope graph, calculate before showing
                                        List<ZValuePair> envelopeRightList = resultService.GetEnvelopeRight(wall.Id);// envelope graph of right result
                                        List<ZValuePair> envelopeLeftList = resultService.GetEnvelopeLeft(wall.Id);// envelope graph of left result
                                        string displacementUom = resultService.GetDisplacementUom();
                                        // Empty envelopes are turned into null, so the drawing
                                        // object receives null rather than an empty list for a
                                        // missing side.
                                        if (envelopeRightList is { Count: 0 })
                                        {
                                            envelopeRightList = null;
                                        }

                                        if (envelopeLeftList is { Count: 0 })
                                        {
                                            envelopeLeftList = null;
                                        }
                                        double maxValue = 0;
                                        // The envelope maximum is read only when at least one side
                                        // has points; otherwise maxValue stays 0.
                                        if ((envelopeRightList != null) || (envelopeLeftList != null))// if-statement for preventing null exception
                                        {
                                            maxValue = resultService.GetEnvelopeMax(wall.Id).Value; // maximum value
                                        }
                                        // In envelope mode the left envelope goes in the argument
                                        // slot used for slave results in the normal branch, and
                                        // the right envelope in the main result slot; the true
                                        // flag marks the object as an envelope.
                                        ResultDisplacementsDO resultDisplacementsDO = new ResultDisplacementsDO(resultType, _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, envelopeLeftList, envelopeRightList, wall, maxValue, displacementUom, true, _graphicOptions);
                                        ResultDisplacementsDOList.Add(resultDisplacementsDO);
                                    }
                                }
                            }
                        }
                    }

                    //Do not use envelope result on deformation graph
                    else
                    {

                        foreach (ResultType resultType in resultTypeList)
                        {
                            //For displacement
                            ParatieDisplacementResultService resultService = AnalysisService.GetParatieDisplacementResultService(_stage.Parent, assumption, resultType, false);

                            if (resultService != null)
                            {
                                //Get a list of walls(normally only 1)
                                List<Wall> wallList = MainModelService.GetAllWallsByStage(_stage);
                                if (wallList != null)
                                {
                                    // Get max value
                                    double maxValue = 0;
                                    foreach (BaseStructuralElement element in _stage.Parent.GetVisibleStructuralElementList())
                                    {
                                        if (element is WallElement wallElement)
                                        {
                                            ZValuePair maxResult = resultService.GetDisplacementMax(wallElement.Id, assumption.Id);
                                            if (maxResult != null)
                                            {
                                                maxValue = Math.Max(maxValue, maxResult.Value);
                                            }
                                        }
                                    }
                                    //Draw result for walls
                                    foreach (Wall wall in wallList)
                                    {
                                        // The main and slave displacement curves are both fetched
                                        // for this assumption, wall and current stage.
                                        List<ZValuePair> resultList = resultService.GetDisplacementResult(assumption.Id, wall.Id, _stage.Id);
                                        List<ZValuePair> subResultList = resultService.GetDisplacementSlaveResult(assumption.Id, wall.Id, _stage.Id);
                                        // As in the envelope branch, an empty slave list is passed
                                        // on as null.
                                        if (subResultList is { Count: 0 })
                                        {
                                            subResultList = null;
                                        }

                                        string displacementUom = resultService.GetDisplacementUom();

                                        // Walls without a main result get no drawing object, so
                                        // the list can hold fewer entries than there are walls.
                                        if (resultList != null)
                                        {
                                            // The scaling maximum is read per wall for this
                                            // assumption and passed to the drawing object.
                                            double windowMaxValue = resultService.GetDisplacementMax(wall.Id, assumption.Id).Value;

                                            // The false flag marks these as single-stage results
                                            // rather than an envelope.
                                            ResultDisplacementsDO resultDisplacementsDO = new ResultDisplacementsDO(resultType, _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, subResultList, resultList, wall, windowMaxValue, displacementUom, false, _graphicOptions);
                                            ResultDisplacementsDOList.Add(resultDisplacementsDO);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }
        #endregion
    }
}
