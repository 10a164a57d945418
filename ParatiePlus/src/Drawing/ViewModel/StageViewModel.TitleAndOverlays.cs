/*
 * Builds the drawing objects and WPF overlay elements for one stage view: seepage arrows and mesh,
 * boundary conditions, slope stability conditions, analysis stratigraphy, the drive/resist wall
 * labels and the title block. Each method reads shared view-model state (the _stage, the
 * _graphicOptions switches, the _geometryInfo model-to-screen mapping and the set of canvases) and
 * writes its result either into a drawing-object property or into child elements of
 * ExtraInfoCanvas. The list-building methods create a new list first, so a disabled option or
 * missing data leaves an empty list instead of objects from an earlier call. Design assumption
 * lookups use the view model's own _currentDesignAssumption first and the application service's
 * current one second. DrawExtraInfo rebuilds the drive/resist labels and then the title, and each
 * of those first removes its previous canvas from ExtraInfoCanvas so that repeated redraws replace
 * elements instead of stacking them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region Draw
        /// <summary>
        /// Rebuilds ResultSeepageArrowsDOList, which ends up with either zero or one arrows drawing
        /// object; one is added only when the arrows option is on, a design assumption is available
        /// and the filtration service reports valid results for this stage.
        /// </summary>
        public void DrawResultSeepageArrows()
        {
            // A design assumption set on this view model takes precedence; when that field is null
            // the application-wide current assumption is used, and if both are null no arrows are
            // drawn.
            DesignAssumption currentDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // The list is replaced before any check, so when one of the conditions below fails,
            // the arrows drawn for a previous stage or result set are dropped.
            ResultSeepageArrowsDOList = new List<ResultSeepageArrowsDO>();
            if (_graphicOptions.DrawSeepageArrows)
            {
                if (currentDesignAssumption != null)
                {
                    // Asking for the arrows only after this check keeps GetArrows from being
                    // called for a stage whose filtration results are missing or invalid.
                    if (ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(_stage))
                    {
                        var arrows = ServiceLocator.FiltrationService.GetArrows(_stage);
                        // The drawing object gets the result canvases as well as the edit and
                        // overlay canvases, together with the graphic options and the arrow data
                        // fetched just above.
                        ResultSeepageArrowsDO resultSeepageArrowsDO = new ResultSeepageArrowsDO(_stage, currentDesignAssumption, _geometryInfo,
                            ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, _graphicOptions, arrows);
                        ResultSeepageArrowsDOList.Add(resultSeepageArrowsDO);
                    }
                }
            }
        }
        /// <summary>
        /// Works the same way as DrawResultSeepageArrows, but for the seepage mesh:
        /// ResultSeepageMeshDOList ends up empty or holding a single drawing object, built from the
        /// mesh the filtration service returns for this stage.
        /// </summary>
        public void DrawResultSeepageMesh()
        {
            DesignAssumption currentDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // A new list is created first so that turning off DrawSeepageMesh, or losing valid
            // results, clears any mesh drawn earlier.
            ResultSeepageMeshDOList = new List<ResultSeepageMeshDO>();
            if (_graphicOptions.DrawSeepageMesh)
            {
                if (currentDesignAssumption != null)
                {
                    if (ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(_stage))
                    {
                        // GetMesh is called only after AreValidAnalysisResultsPresent has returned
                        // true for the same stage.
                        var seepageMeshResult = ServiceLocator.FiltrationService.GetMesh(_stage);
                        ResultSeepageMeshDO resultSeepageMeshDO = new ResultSeepageMeshDO(_stage, currentDesignAssumption, _geometryInfo,
                            ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, _graphicOptions, seepageMeshResult);
                        ResultSeepageMeshDOList.Add(resultSeepageMeshDO);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds BoundaryConditionsDOList with at most one drawing object, drawn on the
        /// boundary-conditions canvases and also given the edit, overlay and extra-info canvases.
        /// </summary>
        public void DrawBoundaryConditions()
        {
            BoundaryConditionsDOList = new List<BoundaryConditionsDO>();
            if (_graphicOptions.DrawBoundaryConditions)
            {
                // Boundary conditions are drawn only when the stage has water data with a mesh; if
                // either is null the list stays empty even when the option is on.
                if (_stage.Water != null && _stage.Water.Mesh != null)
                {
                    BoundaryConditionsDO boundaryConditionsDO = new BoundaryConditionsDO(_geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage);
                    BoundaryConditionsDOList.Add(boundaryConditionsDO);
                }
            }
        }
        /// <summary>
        /// Sets SlopeStabilityConditionsDO to one drawing object chosen by the stage's critical
        /// surface method and, only for the polyline method, also fills SlopeStabilityVertexDOList
        /// with one vertex object per point grid.
        /// </summary>
        public void DrawSlopeStabilityConditions()
        {
            // Both outputs are reset first, so when the option is off, the slope stability
            // property is null or inactive, or the method matches no case, the property stays null
            // and the vertex list stays empty.
            SlopeStabilityConditionsDO = null;
            SlopeStabilityVertexDOList = new List<ISlopeConditionsDO>();
            if (_graphicOptions.DrawSlopeStabilityConditions)
            {
                // Both null and inactive slope stability settings skip drawing, and the null check
                // runs first so Active is never read on a null property.
                if (Stage.SlopeStabilityAnalysisProperty != null &&
                    Stage.SlopeStabilityAnalysisProperty.Active)
                {
                    // Each case builds a different drawing object type from the same geometry,
                    // canvases and stage, and only one of them is kept in
                    // SlopeStabilityConditionsDO.
                    switch (Stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod)
                    {
                        case CriticalSurfaceMethodTypeEnum.INTERVALS:
                            {
                                var slopeStabilityIntervalsConditionsDO = new SlopeStabilityIntervalsConditionsDO(
                                    _geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas,
                                    EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage);

                                SlopeStabilityConditionsDO = slopeStabilityIntervalsConditionsDO;
                            }
                            break;
                        case CriticalSurfaceMethodTypeEnum.CENTER_RADIUS:
                            {
                                var slopeStabilityCircleConditionsDO = new SlopeStabilityCircleConditionsDO(
                                    _geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas,
                                    EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage);

                                SlopeStabilityConditionsDO = slopeStabilityCircleConditionsDO;
                            }
                            break;
                        case CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID:
                            {
                                var slopeStabilityGridOfCentersGeneralConditionsDO = new SlopeStabilityGridOfCentersGeneralConditionsDO(
                                    _geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas,
                                    EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage);

                                SlopeStabilityConditionsDO = slopeStabilityGridOfCentersGeneralConditionsDO;
                            }
                            break;
                        // The polyline case needs extra objects: the polyline conditions object is
                        // created first so that every vertex object built below can be connected
                        // to it.
                        case CriticalSurfaceMethodTypeEnum.POLYLINE:
                            {
                                var slopeStabilityPolylineConditionsDO = new SlopeStabilityPolylineConditionsDO(
                                    _geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas,
                                    EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage);

                                SlopeStabilityConditionsDO = slopeStabilityPolylineConditionsDO;

                                // For example, three point grids give three
                                // SlopeStabilityVertexGridDO objects in the list, each connected
                                // to the single polyline object; an empty collection leaves the
                                // polyline object with no vertices.
                                foreach (var pointGrid in _stage.SlopeStabilityAnalysisProperty.PolylinePointGrids)
                                {
                                    var vertexDO = new SlopeStabilityVertexGridDO(
                                        _geometryInfo, BoundaryConditionsCanvas, BoundaryConditionsSensitiveCanvas,
                                        EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, _stage, pointGrid);

                                    SlopeStabilityVertexDOList.Add(vertexDO);

                                    // The vertex is added to the list and also handed to the
                                    // polyline object, so it is referenced from both places.
                                    slopeStabilityPolylineConditionsDO.ConnectVertexDO(vertexDO);
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The canvas is hidden or shown according to the DrawExtraInfo option, but the
        /// drive/resist labels and the title are rebuilt in both cases, so their content is current
        /// whenever the canvas becomes visible again.
        /// </summary>
        public void DrawExtraInfo()
        {
            if (!_graphicOptions.DrawExtraInfo)
            {
                ExtraInfoCanvas.Visibility = Visibility.Collapsed;
            }
            else
            {
                ExtraInfoCanvas.Visibility = Visibility.Visible;
            }
            DrawDriveResistCanvas();
            DrawTitle();
        }
        /// <summary>
        /// Builds a vertical stack of labels in order: parent name, design assumption name, stage
        /// name, reference stage for incremental results, then red warning lines for incremental,
        /// envelope and stirrup results; each line appears only when its condition holds.
        /// </summary>
        public void DrawTitle()
        {
            // The previous title canvas is taken off ExtraInfoCanvas before a new one is made, so
            // calling DrawTitle again replaces the title instead of adding a second one.
            ExtraInfoCanvas.Children.Remove(TitleCanvas);
            TitleCanvas = new Canvas();
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = System.Windows.Controls.Orientation.Vertical;
            stackPanel.Margin = new Thickness(6, 6, 6, 6);

            if (_stage != null && _stage.Parent != null)
            {
                string zDofActive = "";
                // The suffix stays empty unless the parent's analysis property has ZDofActive set,
                // in which case it is added to the parent name on the first line.
                if (_stage.Parent.AnalysisProperty.ZDofActive) zDofActive = " : Z dof active in Paratie";

                Label stageRoot = new Label();
                FontManager.ApplyDesignSectionTitleFont(stageRoot);
                stageRoot.Content = _stage.Parent.Name + zDofActive;
                stageRoot.Margin = new Thickness(0);
                stageRoot.Padding = new Thickness(0);
                stageRoot.Foreground = new SolidColorBrush(Colors.Green);

                stackPanel.Children.Add(stageRoot);
            }

            // At most one design assumption line is written: the view model's own assumption when
            // set, otherwise the application's current assumption, otherwise none.
            if (_currentDesignAssumption != null)
            {
                Label stageRoot = new Label();
                FontManager.ApplyDesignSectionTitleFont(stageRoot);
                stageRoot.Content = _currentDesignAssumption.Name;
                stageRoot.Margin = new Thickness(0);
                stageRoot.Padding = new Thickness(0);
                stageRoot.Foreground = new SolidColorBrush(Colors.Green);

                stackPanel.Children.Add(stageRoot);
            }
            else if (ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {
                Label stageRoot = new Label();
                FontManager.ApplyDesignSectionTitleFont(stageRoot);
                stageRoot.Content = ServiceLocator.ApplicationService.CurrentDesignAssumption.Name;
                stageRoot.Margin = new Thickness(0);
                stageRoot.Padding = new Thickness(0);
                stageRoot.Foreground = new SolidColorBrush(Colors.Green);

                stackPanel.Children.Add(stageRoot);
            }

            if (_stage != null)
            {
                Label stageLabel = new Label();
                FontManager.ApplyDesignSectionTitleFont(stageLabel);
                stageLabel.Content = _stage.Name;
                stageLabel.Margin = new Thickness(0);
                stageLabel.Padding = new Thickness(0);
                stageLabel.Foreground = new SolidColorBrush(Colors.Green);

                stackPanel.Children.Add(stageLabel);
            }

            // -1 is the value used when incremental results are off; a reference line is added
            // only for values of zero or more returned by GetReferenceStageId.
            int increResultsReferenceStageId = -1;
            if (ServiceLocator.ApplicationService.ShowIncrementalResults == true)
            {
                increResultsReferenceStageId = ParatieAnalysis.Utils.IncrementalResultsSettings.GetReferenceStageId(_stage.Id);
                if (increResultsReferenceStageId >= 0)
                {
                    Label stageLabel = new Label();
                    FontManager.ApplyDesignSectionTitleFont(stageLabel);
                    // The reference id comes from the incremental results settings and is turned
                    // into the stage's display name through the main model service.
                    string stageName = ServiceLocator.MainModelService.GetStageById(increResultsReferenceStageId).Name;
                    stageLabel.Content = ParatiePlusLocalization.MenuRes.IncrementalResults + " " + ParatiePlusLocalization.MenuRes.toStage + " " + stageName;
                    stageLabel.Margin = new Thickness(0);
                    stageLabel.Padding = new Thickness(0);
                    stageLabel.Foreground = new SolidColorBrush(Colors.Green);

                    stackPanel.Children.Add(stageLabel);
                }
            }

            // When envelope or incremental results are shown, an empty label is added as a spacer
            // to separate the title lines from the red warnings that follow.
            if (ServiceLocator.ApplicationService.ShowResultEnvelope == true || ServiceLocator.ApplicationService.ShowIncrementalResults == true)
            {
                // spazio extra in TIPO (staticoNEWTON, fasi)
                Label spazio1 = new Label();
                FontManager.ApplyDesignSectionTitleFont(spazio1);
                spazio1.Content = string.Empty;
                spazio1.Margin = new Thickness(0);
                spazio1.Padding = new Thickness(0);
                spazio1.Foreground = new SolidColorBrush(Colors.Green);
                stackPanel.Children.Add(spazio1);

                if (ServiceLocator.ApplicationService.ShowIncrementalResults == true)
                {
                    Label stageLabel = new Label();
                    FontManager.ApplyDesignSectionWarningFont(stageLabel);
                    // A returned reference id of -2 chooses the not-available message; any other
                    // value, including valid ids, shows the general incremental-results warning.
                    if (increResultsReferenceStageId == -2)
                    {
                        stageLabel.Content = ParatiePlusLocalization.MenuRes.IncrementalNotAvailable;
                    }
                    else
                    {
                        stageLabel.Content = ParatiePlusLocalization.GlobalRes.StageCanvasWarning_IncrementalResults;
                    }
                    stageLabel.Margin = new Thickness(0);
                    stageLabel.Padding = new Thickness(0);
                    stageLabel.Foreground = new SolidColorBrush(Colors.Red);

                    stackPanel.Children.Add(stageLabel);
                }

                // The envelope warning is independent of the incremental one, so both red lines
                // appear when both display modes are on.
                if (ServiceLocator.ApplicationService.ShowResultEnvelope == true)
                {
                    Label stageLabel = new Label();
                    FontManager.ApplyDesignSectionWarningFont(stageLabel);
                    stageLabel.Content = ParatiePlusLocalization.GlobalRes.StageCanvasWarning_EnvelopeResults;
                    stageLabel.Margin = new Thickness(0);
                    stageLabel.Padding = new Thickness(0);
                    stageLabel.Foreground = new SolidColorBrush(Colors.Red);

                    stackPanel.Children.Add(stageLabel);
                }
            }

            // A second spacer and a possible stirrups message appear only while cover capacity or
            // TSF shear results are shown.
            if (ServiceLocator.ApplicationService.ShowResultCaverCapacity || ServiceLocator.ApplicationService.ShowResultTSFShear)
            {
                // spazio extra in TIPO (Cover capacity, TSF shear)
                Label spazio2 = new Label();
                FontManager.ApplyDesignSectionTitleFont(spazio2);
                spazio2.Content = string.Empty;
                spazio2.Margin = new Thickness(0);
                spazio2.Padding = new Thickness(0);
                spazio2.Foreground = new SolidColorBrush(Colors.Green);
                stackPanel.Children.Add(spazio2);

                // messaggio relativo a TSF, se presente
                DesignAssumption stirrupsDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
                // Without any design assumption the message is empty and no label is added;
                // otherwise the verification service is asked for a message for the parent and
                // assumption ids, and an empty reply also adds nothing.
                string message = stirrupsDesignAssumption != null ? ServiceLocator.VerificationService.StirrupsMessage(_stage.Parent.Id, stirrupsDesignAssumption.Id) : string.Empty;
                if (message != string.Empty)
                {
                    Label stageLabel = new Label();
                    FontManager.ApplyDesignSectionWarningFont(stageLabel);
                    stageLabel.Content = message;
                    stageLabel.Margin = new Thickness(0);
                    stageLabel.Padding = new Thickness(0);
                    stageLabel.Foreground = new SolidColorBrush(Colors.Red);

                    stackPanel.Children.Add(stageLabel);
                }
            }

            // The stack panel goes into the new title canvas, and that canvas is attached to
            // ExtraInfoCanvas before it is positioned.
            TitleCanvas.Children.Add(stackPanel);
            ExtraInfoCanvas.Children.Add(TitleCanvas);

            // The title's top-left corner is placed at the screen point mapped from the parent's
            // minimum X and maximum Z, so it moves with the view's zoom and pan through
            // _geometryInfo.
            Canvas.SetLeft(TitleCanvas, _geometryInfo.XPtoXS(Stage.Parent.XMin.Value.Value));
            Canvas.SetTop(TitleCanvas, _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value));
        }
        /// <summary>
        /// Creates four small canvases, each holding one label, marking the drive and resist sides
        /// of the left and right walls, and places them just below the top of the model on either
        /// side of each enabled wall.
        /// </summary>
        public void DrawDriveResistCanvas()
        {
            // Canvases from an earlier call are removed before new ones are made, so each redraw
            // leaves at most one drive/resist pair per wall on ExtraInfoCanvas.
            ExtraInfoCanvas.Children.Remove(Drive1Canvas);
            ExtraInfoCanvas.Children.Remove(Drive2Canvas);
            ExtraInfoCanvas.Children.Remove(Resist1Canvas);
            ExtraInfoCanvas.Children.Remove(Resist2Canvas);
            Drive1Canvas = new Canvas();
            Drive2Canvas = new Canvas();
            Resist1Canvas = new Canvas();
            Resist2Canvas = new Canvas();


            Label drive1Label = new Label();
            Label drive2Label = new Label();
            Label resist1Label = new Label();
            Label resist2Label = new Label();

            FontManager.ApplyDriveResistFont(drive1Label);
            FontManager.ApplyDriveResistFont(drive2Label);
            FontManager.ApplyDriveResistFont(resist1Label);
            FontManager.ApplyDriveResistFont(resist2Label);

            // Each label's width is bounded between 30 and 70 units, which bounds the DesiredSize
            // widths used below to offset the left-hand label from the wall.
            drive1Label.MaxWidth = 70;
            drive1Label.MinWidth = 30;
            drive2Label.MaxWidth = 70;
            drive2Label.MinWidth = 30;
            resist1Label.MaxWidth = 70;
            resist1Label.MinWidth = 30;
            resist2Label.MaxWidth = 70;
            resist2Label.MinWidth = 30;

            drive1Label.Content = ParatiePlusLocalization.GlobalRes.StageDrive;
            drive2Label.Content = ParatiePlusLocalization.GlobalRes.StageDrive;
            resist1Label.Content = ParatiePlusLocalization.GlobalRes.StageResist;
            resist2Label.Content = ParatiePlusLocalization.GlobalRes.StageResist;

            drive1Label.Foreground = new SolidColorBrush(Colors.Black);
            drive2Label.Foreground = new SolidColorBrush(Colors.Black);
            resist1Label.Foreground = new SolidColorBrush(Colors.Black);
            resist2Label.Foreground = new SolidColorBrush(Colors.Black);

            drive1Label.UpdateLayout();
            drive2Label.UpdateLayout();
            resist1Label.UpdateLayout();
            resist2Label.UpdateLayout();

            ExtraInfoCanvas.Children.Remove(Drive1Canvas);
            ExtraInfoCanvas.Children.Remove(Drive2Canvas);
            ExtraInfoCanvas.Children.Remove(Resist1Canvas);
            ExtraInfoCanvas.Children.Remove(Resist2Canvas);
            Drive1Canvas.Children.Add(drive1Label);
            Drive2Canvas.Children.Add(drive2Label);
            Resist1Canvas.Children.Add(resist1Label);
            Resist2Canvas.Children.Add(resist2Label);

            //Visual tree building:  (we need to do a measure and arrange pass to get the DesiredSize for the boxes)
            Drive1Canvas.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Drive1Canvas.Arrange(new Rect(Drive1Canvas.DesiredSize));

            drive2Label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            drive2Label.Arrange(new Rect(drive2Label.DesiredSize));

            Resist1Canvas.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Resist1Canvas.Arrange(new Rect(Resist1Canvas.DesiredSize));

            Resist2Canvas.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Resist2Canvas.Arrange(new Rect(Resist2Canvas.DesiredSize));

            // Labels for the left wall are positioned and added only when that wall exists and is
            // enabled; otherwise its two canvases stay detached.
            if (Stage.Parent.WallLeft != null && Stage.Parent.WallLeft.IsEnabled)
            {
                // An exit cosine of exactly 1 puts the drive label on the left of the wall and the
                // resist label on the right; any other value swaps the two sides.
                if (Stage.Parent.WallLeft.ExitCosine.Value.Value == 1)
                {
                    // The left-hand label's right edge sits 5 units left of the wall: with the
                    // wall at screen x 200 and a label 40 wide, Left = 200 - 40 - 5 = 155, while
                    // the right-hand label starts at 205.
                    Canvas.SetLeft(Drive1Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallLeft.X.Value.Value) -
                                drive1Label.DesiredSize.Width - 5);
                    // Both labels sit 5 units below the screen y mapped from the parent's maximum
                    // Z.
                    Canvas.SetTop(Drive1Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                    Canvas.SetLeft(Resist1Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallLeft.X.Value.Value) + 5);
                    Canvas.SetTop(Resist1Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                }
                else
                {
                    Canvas.SetLeft(Resist1Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallLeft.X.Value.Value) -
                                resist1Label.DesiredSize.Width - 5);
                    Canvas.SetTop(Resist1Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                    Canvas.SetLeft(Drive1Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallLeft.X.Value.Value) + 5);
                    Canvas.SetTop(Drive1Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);

                }


                // Adding to ExtraInfoCanvas here, after positioning, uses the Canvas.Left and
                // Canvas.Top values set above.
                ExtraInfoCanvas.Children.Add(Drive1Canvas);
                ExtraInfoCanvas.Children.Add(Resist1Canvas);
            }

            // The right wall follows the same rules with the second pair of canvases, including
            // the swap of sides when the exit cosine is not exactly 1.
            if (Stage.Parent.WallRight != null && Stage.Parent.WallRight.IsEnabled)
            {
                if (Stage.Parent.WallRight.ExitCosine.Value.Value == 1)
                {
                    // With the right wall at screen x 500 and a drive label 50 wide, the drive
                    // canvas is placed at 500 - 50 - 5 = 445 and the resist canvas at 505.
                    Canvas.SetLeft(Drive2Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallRight.X.Value.Value) -
                                drive2Label.DesiredSize.Width - 5);
                    Canvas.SetTop(Drive2Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                    Canvas.SetLeft(Resist2Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallRight.X.Value.Value) + 5);
                    Canvas.SetTop(Resist2Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                }
                else
                {
                    Canvas.SetLeft(Resist2Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallRight.X.Value.Value) -
                                resist2Label.DesiredSize.Width - 5);
                    Canvas.SetTop(Resist2Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                    Canvas.SetLeft(Drive2Canvas,
                                _geometryInfo.XPtoXS(Stage.Parent.WallRight.X.Value.Value) + 5);
                    Canvas.SetTop(Drive2Canvas,
                        _geometryInfo.ZPtoYS(Stage.Parent.ZMax.Value.Value) + 5);
                }


                ExtraInfoCanvas.Children.Add(Resist2Canvas);
                ExtraInfoCanvas.Children.Add(Drive2Canvas);
            }
        }
        /// <summary>
        /// Rebuilds AnalysisStratigraphyDOList with at most one drawing object made from the
        /// parent's analysis stratigraphy, drawn on the stratigraphy canvases.
        /// </summary>
        public void DrawAnalysisStratigraphy()
        {

            // The list is replaced first, so turning the option off clears the stratigraphy drawn
            // earlier.
            AnalysisStratigraphyDOList = new List<AnalysisStratigraphyDO>();

            if (_graphicOptions.DrawAnalysisStratigraphy)
            {
                if (_graphicOptions.DrawAnalysisStratigraphy)
                {
                    // The parent's AnalysisStratigraphy is passed in directly, with true as the
                    // last constructor argument.
                    AnalysisStratigraphyDO analysisStratigraphyDO = new AnalysisStratigraphyDO(_geometryInfo,
                        AnalysisStratigraphyCanvas, AnalysisStratigraphySensitiveCanvas, EditCanvas,
                        OverlayedInfoCanvas, _stage.Parent.AnalysisStratigraphy, true);
                    AnalysisStratigraphyDOList.Add(analysisStratigraphyDO);

                }
            }
        }
        #endregion
    }
}
