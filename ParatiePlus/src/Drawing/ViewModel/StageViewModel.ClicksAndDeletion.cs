/*
 * Turns canvas clicks into geometry for the stage being edited, and removes the selected model
 * object. Custom layer, custom water and custom slope surface each collect clicked points into
 * their own list, draw a preview segment between the last two points, and commit once a click
 * passes the stage's right limit or the user confirms with Enter or a double click. Measures and
 * leaders commit after a fixed number of clicks, and a pressure inspector commits on a single
 * click. Each deletion branch picks a confirmation rule by the runtime type of
 * ApplicationService.CurrentSelection.ModelObject and then registers an undoable delete action
 * through CommandManager.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaveVia.PeldeRo_Utility;
using GuiLabs.Undo;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Properties;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.Util.ServiceLocator;
using StateEnum = ParatiePlus.Service.Core.Impl.StateEnum;
using Point = System.Windows.Point;
using Size = System.Windows.Size;


namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {

        /// <summary>
        /// Handles one click while a custom layer is being drawn; the point stored is the flying
        /// point's centre, not pXZ, and pXZ is only used to test whether the click passed XMax.
        /// Example with XMin 0: a first flying point at (5, -2) stores (0, -2) and then (5, -2), so
        /// one preview segment runs from the left edge.
        /// </summary>
        public void ClickForCustomLayer(PointXZ pXZ)
        {
            // With no flying point nothing is stored, but a click beyond XMax can still close the
            // layer if points already exist.
            if (FlyingPointForCustomLayer != null)
            {
                // se oltrepassa lo xmin e applica il punto di partenza
                if (FlyingPointForCustomLayer.CenterP.X.Value.Value > _stage.Parent.XMin.Value.Value
                    && ClickedPointsForCustomLayer.Count == 0)
                {
                    // The start point is pinned to XMin at the flying point's depth, so the
                    // layer's top line always starts at the left edge of the stage.
                    PointXZ p0 = new PointXZ(_stage.Parent.XMin.Value.Value,
                        FlyingPointForCustomLayer.CenterP.Z.Value.Value);
                    ClickedPointsForCustomLayer.Add(p0);
                }

                // This runs before the XMax test below, so a click past the right edge also stores
                // its flying point before the polygon is closed.
                ClickedPointsForCustomLayer.Add(FlyingPointForCustomLayer.CenterP);

                // Only the newest pair of points is turned into a segment, so each click adds
                // exactly one LineFigureSimple to TopLineForCustomLayer.
                if (ClickedPointsForCustomLayer.Count > 1)
                {
                    // Creo la figura lineFigure, e su gli passo l'ultimo dei punti selezionati con l'ultimo premuto
                    LineFigureSimple figure = new LineFigureSimple(_geometryInfo, DrawCanvas,
                        ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 2],
                        ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1]);

                    //ho la figura e la aggiungo alla lista delle figure
                    TopLineForCustomLayer.Add(figure);
                }

                // Refreshes the segments, the flying point and the current segment so the preview
                // matches the new list.
                RecalculateCustomLayer();
            }

            // A click to the right of XMax finishes the layer, but only once at least one point is
            // stored; a first click out there does nothing more.
            if (pXZ.X.Value.Value > _stage.Parent.XMax.Value.Value && ClickedPointsForCustomLayer.Count > 0)
            {
                // Closing must come before committing, because the commit uses the full point list
                // including the two bottom corners.
                CompleteCustomLayerPolygon();
                CommitCreationForCustomLayer();
            }
        }

        /// <summary>
        /// Same click flow as ClickForCustomLayer, applied to the custom water line, its point list
        /// and its preview figures.
        /// </summary>
        public void ClickForCustomWater(PointXZ pXZ)
        {
            // Without a flying point no point is stored, though a click past XMax can still end
            // the drawing.
            if (FlyingPointForCustomWater != null)
            {
                // se oltrepassa lo xmin e applica il punto di partenza
                if (FlyingPointForCustomWater.CenterP.X.Value.Value > _stage.Parent.XMin.Value.Value &&
                    ClickedPointsForCustomWater.Count == 0)
                {
                    // Starts the water line at XMin at the depth of the first flying point, as for
                    // the custom layer.
                    PointXZ p0 = new PointXZ(_stage.Parent.XMin.Value.Value,
                        FlyingPointForCustomWater.CenterP.Z.Value.Value);
                    ClickedPointsForCustomWater.Add(p0);
                }

                // Stored before the XMax test below, so the finishing click also contributes its
                // flying point.
                ClickedPointsForCustomWater.Add(FlyingPointForCustomWater.CenterP);

                // One new segment joins the last two stored points.
                if (ClickedPointsForCustomWater.Count > 1)
                {
                    // Creo la figura lineFigure, e su gli passo l'ultimo dei punti selezionati con l'ultimo premuto
                    LineFigureSimple figure = new LineFigureSimple(_geometryInfo, DrawCanvas,
                        ClickedPointsForCustomWater[ClickedPointsForCustomWater.Count - 2],
                        ClickedPointsForCustomWater[ClickedPointsForCustomWater.Count - 1]);

                    //ho la figura e la aggiungo alla lista delle figure
                    TopLineForCustomWater.Add(figure);
                }

                // Refreshes the water preview figures after the list changed.
                RecalculateCustomWater();
            }

            // Ends the water line when a click goes past the right edge and points exist.
            if (pXZ.X.Value.Value > _stage.Parent.XMax.Value.Value && ClickedPointsForCustomWater.Count > 0)
            {
                // Called before the commit in the same order as the other custom shapes.
                CompleteCustomWaterPolygon();
                CommitCreationForCustomWater();
            }
        }

        /// <summary>
        /// A single click is enough: the add action is registered with the clicked point and the
        /// creation is committed straight away.
        /// </summary>
        public void ClickForPressureInspector(PointXZ pXZ)
        {
            CommandManager.RegisterActionRequest(new AddPressureInspectorAction(Stage, pXZ));
            CommitCreationForPressureInspector();
        }

        /// <summary>
        /// Click flow for a custom slope surface. Unlike the layer and water flows, the first point
        /// keeps the flying point's own X instead of being moved to XMin, so the surface can start
        /// anywhere to the right of XMin.
        /// </summary>
        public void ClickForCustomSlopeSurface(PointXZ pXZ)
        {
            // No points are stored without a flying point, but a click beyond XMax can still
            // finish an existing surface.
            if (FlyingPointForCustomSlopeSurface != null)
            {
                // se oltrepassa lo xmin e applica il punto di partenza
                if (FlyingPointForCustomSlopeSurface.CenterP.X.Value.Value > _stage.Parent.XMin.Value.Value &&
                    ClickedPointsForCustomSlopeSurface.Count == 0)
                {
                    // A new point is built from the flying point's coordinates, so it matches the
                    // flying point by value only.
                    PointXZ p0 = new PointXZ(FlyingPointForCustomSlopeSurface.CenterP.X.Value.Value,
                        FlyingPointForCustomSlopeSurface.CenterP.Z.Value.Value);
                    ClickedPointsForCustomSlopeSurface.Add(p0);
                }

                // Guards against storing a point that PointXZ equality says is already in the
                // list, which would otherwise yield a zero-length segment.
                if (!ClickedPointsForCustomSlopeSurface.Contains(FlyingPointForCustomSlopeSurface.CenterP))
                {
                    ClickedPointsForCustomSlopeSurface.Add(FlyingPointForCustomSlopeSurface.CenterP);
                }

                // Draws one segment between the last two stored points.
                if (ClickedPointsForCustomSlopeSurface.Count > 1)
                {
                    // Creo la figura lineFigure, e su gli passo l'ultimo dei punti selezionati con l'ultimo premuto
                    LineFigureSimple figure = new LineFigureSimple(_geometryInfo, DrawCanvas,
                        ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 2],
                        ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 1]);

                    //ho la figura e la aggiungo alla lista delle figure
                    TopLineForCustomSlopeSurface.Add(figure);
                }

                // Refreshes the slope surface preview figures.
                RecalculateCustomSlopeSurface();
            }

            // A click past XMax with stored points finishes the surface.
            if (pXZ.X.Value.Value > _stage.Parent.XMax.Value.Value && ClickedPointsForCustomSlopeSurface.Count > 0)
            {
                // Called before the commit, keeping the same order as the layer flow.
                CompleteCustomSlopeSurfacePolygon();
                CommitCreationForCustomSlopeSurface();
            }
        }

        /// <summary>
        /// Collects three clicks for a measure and commits on the third; later clicks are not
        /// checked here, so the commit is expected to reset the list.
        /// </summary>
        public void ClickForMeasure(PointXZ pXZ)
        {
            ClickedPointsForMeasure.Add(pXZ);

            // Three points are needed: the first two give the measured span and the third places
            // the quote line.
            if (ClickedPointsForMeasure.Count == 3)
            {
                // In horizontal mode a third point below the first is raised to the first point's
                // Z.
                if (ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE)
                {
                    if (pXZ.Z < ClickedPointsForMeasure[0].Z) pXZ.Z = ClickedPointsForMeasure[0].Z;
                }
                else if (ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
                {
                    // In vertical mode a third point to the right of the first is moved back to
                    // the first point's X.
                    if (pXZ.X > ClickedPointsForMeasure[0].X) pXZ.X = ClickedPointsForMeasure[0].X;
                }

                // Commits only after the third point has been clamped.
                CommitCreationForMeasure();
            }
        }

        /// <summary>
        /// A leader needs two clicks and commits as soon as the second arrives.
        /// </summary>
        public void ClickForLeader(PointXZ pXZ)
        {
            ClickedPointsForLeader.Add(pXZ);

            if (ClickedPointsForLeader.Count == 2)
            {
                CommitCreationForLeader();
            }
        }

        #region Private Methods >> Draw Methods
        /// <summary>
        /// Closes the custom layer downward by adding the bottom-right corner (XMax, ZMin) and then
        /// the bottom-left corner (XMin, ZMin). Example with XMin 0, XMax 20, ZMin -30 and a top
        /// line ending at (20, -3): the polygon goes on to (20, -30) and (0, -30) and closes back
        /// to its start.
        /// </summary>
        private void CompleteCustomLayerPolygon()
        {
            // Nothing is added to a null or empty list, so a polygon made only of corners cannot
            // be produced.
            if (ClickedPointsForCustomLayer == null || ClickedPointsForCustomLayer.Count <= 0)
                return;
            ClickedPointsForCustomLayer.Add(new PointXZ(_stage.Parent.XMax.Value.Value, _stage.Parent.ZMin.Value.Value));
            ClickedPointsForCustomLayer.Add(new PointXZ(_stage.Parent.XMin.Value.Value, _stage.Parent.ZMin.Value.Value));
        }

        private void CompleteCustomWaterPolygon()
        {
            return;
        }

        private void CompleteCustomSlopeSurfacePolygon()
        {
            return;
        }

        /// <summary>
        /// Commit Lens Creation
        /// </summary>
        private void CommitWithEnterKeyOrDClickLens()
        {
            if (IsLensCommittable)
            {
                // A lens needs at least three points to enclose an area; with fewer the drawing is
                // aborted instead.
                if (ClickedPointsForLens != null && ClickedPointsForLens.Count >= 3)
                {
                    CommitCreationForLens();
                }
                else
                {
                    AbortCreationLens();
                }
            }
        }

        /// <summary>
        /// Commit CustomLayer Creation
        /// </summary>
        private void CommitWithEnterKeyOrDClickCustomLayer()
        {
            // With no stored points there is nothing to commit, so the drawing is aborted.
            if (ClickedPointsForCustomLayer == null || ClickedPointsForCustomLayer.Count == 0)
            {
                AbortCreationCustomLayer();
                return;
            }

            // If the top line stops short of the right edge, it is carried horizontally to XMax.
            // Example: last point (12, -3) and XMax 20 add (20, -3).
            if (ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1].X.Value.Value < _stage.Parent.XMax.Value.Value)
            {
                ClickedPointsForCustomLayer.Add(
                    new PointXZ(_stage.Parent.XMax.Value.Value,
                        ClickedPointsForCustomLayer[ClickedPointsForCustomLayer.Count - 1].Z.Value.Value));
            }

            // Adds the two bottom corners after the horizontal extension, so the polygon's edge at
            // XMax is a vertical line.
            CompleteCustomLayerPolygon();
            CommitCreationForCustomLayer();
        }

        /// <summary>
        /// Keyboard or double-click finish for custom water, working like the custom layer finish.
        /// </summary>
        private void CommitWithEnterKeyOrDClickCustomWater()
        {
            // An empty or null point list aborts the water drawing.
            if (ClickedPointsForCustomWater == null || ClickedPointsForCustomWater.Count == 0)
            {
                AbortCreationCustomWater();
                return;
            }

            // A water line ending before XMax is carried horizontally to the right edge at its
            // last depth.
            if (ClickedPointsForCustomWater[ClickedPointsForCustomWater.Count - 1].X.Value.Value <
                _stage.Parent.XMax.Value.Value)
            {
                ClickedPointsForCustomWater.Add(
                    new PointXZ(_stage.Parent.XMax.Value.Value,
                        ClickedPointsForCustomWater[ClickedPointsForCustomWater.Count - 1].Z.Value.Value));
            }

            // Completion runs before the commit, in the same order as for the layer.
            CompleteCustomWaterPolygon();
            CommitCreationForCustomWater();
        }

        /// <summary>
        /// Keyboard or double-click finish for a custom slope surface; it ends the surface on the
        /// ground line instead of at the right edge.
        /// </summary>
        private void CommitWithEnterKeyOrDClickCustomSlopeSurface()
        {
            if (ClickedPointsForCustomSlopeSurface == null || ClickedPointsForCustomSlopeSurface.Count == 0)
            {
                AbortCreationCustomSlopeSurface();
                return;
            }

            // prendo la z sul topline dato l'x
            double yy = PeldeRo_Utility.GetZOnTopLineByX(_stage.TopLine,
                ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 1].X.Value.Value);

            // If the last point lies below the top line, a point straight above it on the top line
            // is added. Example: last point (8, -5) with the top line at -1 for x = 8 adds (8,
            // -1); a point at or above the top line adds nothing.
            if (ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 1].Z.Value.Value < yy)
            {
                ClickedPointsForCustomSlopeSurface.Add(
                    new PointXZ(ClickedPointsForCustomSlopeSurface[ClickedPointsForCustomSlopeSurface.Count - 1].X
                            .Value.Value, yy));
            }

            // Completion runs before the commit, as for the other custom shapes.
            CompleteCustomSlopeSurfacePolygon();
            CommitCreationForCustomSlopeSurface();
        }
        #endregion

        #region Private Methods >> Recalculate

        /// <summary>
        /// Calls Recalculate on each lens preview figure that exists: the stored segments, the
        /// flying point, the current segment and the closing segment. Each one is null-checked
        /// because any of them may be absent at a given stage of drawing.
        /// </summary>
        private void RecalculateLens()
        {
            if (TopLineForLens != null)
                foreach (LineFigureSimple lineFigure in TopLineForLens)
                    lineFigure.Recalculate();

            if (FlyingPointForLens != null)
                FlyingPointForLens.Recalculate();

            if (ActualSegmentForLens != null)
                ActualSegmentForLens.Recalculate();

            if (ClosingSegmentForLens != null)
                ClosingSegmentForLens.Recalculate();
        }

        /// <summary>
        /// Calls Recalculate on each custom layer preview figure that exists; ClickForCustomLayer
        /// calls it after every stored point.
        /// </summary>
        private void RecalculateCustomLayer()
        {
            if (TopLineForCustomLayer != null)
                foreach (LineFigureSimple lineFigure in TopLineForCustomLayer)
                    lineFigure.Recalculate();

            if (FlyingPointForCustomLayer != null)
                FlyingPointForCustomLayer.Recalculate();

            if (ActualSegmentForCustomLayer != null)
                ActualSegmentForCustomLayer.Recalculate();
        }

        /// <summary>
        /// Calls Recalculate on each custom water preview figure that exists, skipping any that are
        /// null.
        /// </summary>
        private void RecalculateCustomWater()
        {
            if (TopLineForCustomWater != null)
                foreach (LineFigureSimple lineFigure in TopLineForCustomWater)
                    lineFigure.Recalculate();

            if (FlyingPointForCustomWater != null)
                FlyingPointForCustomWater.Recalculate();

            if (ActualSegmentForCustomWater != null)
                ActualSegmentForCustomWater.Recalculate();
        }

        /// <summary>
        /// Calls Recalculate on each slope surface preview figure that exists, skipping any that
        /// are null.
        /// </summary>
        private void RecalculateCustomSlopeSurface()
        {
            if (TopLineForCustomSlopeSurface != null)
                foreach (LineFigureSimple lineFigure in TopLineForCustomSlopeSurface)
                    lineFigure.Recalculate();

            if (FlyingPointForCustomSlopeSurface != null)
                FlyingPointForCustomSlopeSurface.Recalculate();

            if (ActualSegmentForCustomSlopeSurface != null)
                ActualSegmentForCustomSlopeSurface.Recalculate();
        }

        /// <summary>
        /// Calls Recalculate on each measure preview figure that is not null: the flying and fixed
        /// points, the two quote points, the current segment and the two junction segments.
        /// </summary>
        private void RecalculateMeasure()
        {
            if (FlyingPointForMeasure != null)
                FlyingPointForMeasure.Recalculate();

            if (FixedPointForMeasure != null)
                FixedPointForMeasure.Recalculate();

            if (FlyingPointForMeasureQuote1 != null)
                FlyingPointForMeasureQuote1.Recalculate();

            if (FlyingPointForMeasureQuote2 != null)
                FlyingPointForMeasureQuote2.Recalculate();

            if (ActualSegmentForMeasure != null)
                ActualSegmentForMeasure.Recalculate();

            if (JunctionSegmentForMeasure1 != null)
                JunctionSegmentForMeasure1.Recalculate();

            if (JunctionSegmentForMeasure2 != null)
                JunctionSegmentForMeasure2.Recalculate();
        }

        /// <summary>
        /// Calls Recalculate on each leader preview figure that is not null: the flying point, the
        /// fixed point and the current segment.
        /// </summary>
        private void RecalculateLeader()
        {
            if (FlyingPointForLeader != null)
                FlyingPointForLeader.Recalculate();

            if (FixedPointForLeader != null)
                FixedPointForLeader.Recalculate();

            if (ActualSegmentForLeader != null)
                ActualSegmentForLeader.Recalculate();
        }
        #endregion

        private void DestroyDrawCanvas()
        {
            // Removes every child of the drawing canvas in one call; RemoveRange throws if
            // DrawCanvas is null.
            DrawCanvas.Children.RemoveRange(0, DrawCanvas.Children.Count);
        }

        protected void CreateOrMoveFlyingPoint(Point p)
        {
        }

        /// <summary>
        /// Deletes the current selection by type, asking for confirmation where needed. Each branch
        /// returns after handling its type, so at most one type-specific rule runs for a selection.
        /// </summary>
        private void DeleteElement()
        {
            // True here means deletion is blocked: a warning is shown and the Yes/No prompt is
            // skipped.
            bool confirmDelete = false;

            // Without a selection or its model object the method does nothing.
            if (ApplicationService.CurrentSelection != null && ApplicationService.CurrentSelection.ModelObject != null)
            {
                //prima di procedere con la cancellazione verifico se questo elemento può essere cancellato
                if (ApplicationService.CurrentSelection.ModelObject is BaseStructuralElement)
                {
                    // The current design section supplies the structural element list for the wall
                    // constraint check and the analysis settings.
                    var designSection = MainModelService.GetCurrentDesignSection();

                    // The constraint check applies only to wall elements when the section holds at
                    // least one structural element.
                    if (ApplicationService.CurrentSelection.ModelObject is BaseWallElement && designSection?.StructuralElementList != null && designSection.StructuralElementList.Count > 0)
                    {
                        int strutCount = designSection.StructuralElementList.Count(e => e is Strut);
                        int slabCount = designSection.StructuralElementList.Count(e => e is Slab);
                        // Starts at 1 and rises at most once because of the break, so it reaches 2
                        // exactly when some wall element belongs to a wall other than the selected
                        // one.
                        int otherWallElementCount = 1;

                        var wallElementCurrentId =
                            (ApplicationService.CurrentSelection.ModelObject as BaseWallElement)?.Wall?.Id;

                        foreach (var item in designSection.StructuralElementList)
                        {
                            // Looks for the first wall element whose wall Id differs from the
                            // selected element's wall Id; a null Id compares equal to another null
                            // Id.
                            if (item is BaseWallElement baseWallElement)
                            {
                                var id = baseWallElement.Wall?.Id;

                                if (id != wallElementCurrentId)
                                {
                                    otherWallElementCount++;
                                    break;
                                }
                            }
                        }
                                
                        // Blocked when struts or slabs exist and another wall is present, or when
                        // WallElementService reports that the element cannot be removed. Example:
                        // one strut plus elements on two walls gives 1 > 0 and a count of 2, so
                        // the element is blocked.
                        confirmDelete = (strutCount + slabCount > 0 && otherWallElementCount == 2) || !ServiceLocator.WallElementService.CheckIfCanRemoveBaseWallElement(ApplicationService.CurrentSelection.ModelObject as BaseWallElement, false);

                        if (confirmDelete)
                        {
                            MessageBox.Show(WallElementPropertyRes.Warning_WallWithConstraints,
                                GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }

                    var stage = ApplicationService.CurrentStage;

                    // Stays No when blocked, so the delete below is skipped.
                    MessageBoxResult result = MessageBoxResult.No;

                    if (!confirmDelete)
                    {
                        // If wall interaction is on, the user is warned and a registered action
                        // turns it off; this happens before the delete prompt, so it stays off
                        // even if the user then answers No.
                        if (designSection.AnalysisProperty.EnableWallInteraction)
                        {
                            MessageBox.Show(AnalysisPropertyRes.EnableWallInteraction_warningMessage,
                                GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            // The change goes through a transfer object copy, leaving the model's
                            // analysis properties to be changed by the registered action.
                            AnalysisPropertyTO analysisPropertyTO =
                                TransferObject.AnalysisPropertyTO.CreateTO(designSection.AnalysisProperty);
                            analysisPropertyTO.EnableWallInteraction = false;
                            CommandManager.RegisterActionRequest(
                                new ModifyAnalysisPropertyTOAction(analysisPropertyTO));
                        }

                        result = MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                            MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    }

                    // A Yes answer registers the structural delete, then detaches the selection as
                    // a Geopile.
                    if (result == MessageBoxResult.Yes)
                    {
                        CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(ApplicationService.CurrentSelection.ModelObject as BaseStructuralElement));
                        ServiceLocator.TieBackService.DetachGeopile(ApplicationService.CurrentSelection.ModelObject as Geopile);
                    }

                    return;
                }

                // Wall loads, surface line loads and surface surcharges share one delete action
                // after a Yes/No prompt.
                if (ApplicationService.CurrentSelection.ModelObject is IBaseLoadOnWall || ApplicationService.CurrentSelection.ModelObject is SurfaceLineLoad || ApplicationService.CurrentSelection.ModelObject is SurfaceSurcharge)
                {
                    if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // The model object is kept in a local because the selection is cleared
                        // before the delete action is registered.
                        BaseModelObject modelObject = ApplicationService.CurrentSelection.ModelObject;
                        ApplicationService.CurrentSelection = null;
                        CommandManager.RegisterActionRequest(new DeleteBaseLoadOnWallAction(modelObject));
                    }
                    return;
                }

                // Rebars are deleted through their longitudinal reinforcement; unknown or default
                // rebars are left untouched.
                if (ApplicationService.CurrentSelection.ModelObject is Rebar)
                {
                    var rebar = ApplicationService.CurrentSelection.ModelObject as Rebar;
                    var longReinforcement = MainModelService.GetLongitudinalReinforcementByRebarId(rebar.Id);

                    //verifico che l'armatura non sia una di quelle di default
                    if (longReinforcement == null)
                        return;

                    // A rebar that IsDefaultRebar reports as default for its reinforcement is
                    // never deleted here.
                    if (IsDefaultRebar(rebar, longReinforcement))
                        return;

                    // Returns when ConfirmElementElimination gives false.
                    if (ConfirmElementElimination() == false)
                        return;

                    // Deletion goes through DeleteSelectedRebar with both the rebar and its owning
                    // reinforcement.
                    DeleteSelectedRebar(rebar, longReinforcement);
                    return;
                }

                // Shear reinforcement follows the same rule as rebars: it must belong to a
                // longitudinal reinforcement, not be a default, and be confirmed.
                if (ApplicationService.CurrentSelection.ModelObject is ShearReinforcement)
                {
                    var shearReinforcement = ApplicationService.CurrentSelection.ModelObject as ShearReinforcement;
                    var longReinforcement = MainModelService.GetLongitudinalReinforcementByShearId(shearReinforcement.Id);

                    //verifico che l'armatura non sia una di quelle di default
                    if (longReinforcement == null)
                        return;

                    if (IsDefaultShear(shearReinforcement, longReinforcement))
                        return;

                    if (ConfirmElementElimination() == false)
                        return;

                    // The owning longitudinal reinforcement is passed along with the shear
                    // reinforcement to the delete action.
                    CommandManager.RegisterActionRequest(new DeleteShearReinforcementAction(shearReinforcement, longReinforcement));
                    return;
                }

                // Well points are deleted after a Yes/No prompt.
                if (ApplicationService.CurrentSelection.ModelObject is WellPoint)
                {
                    if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        CommandManager.RegisterActionRequest(new DeleteWellpointAction(ApplicationService.CurrentSelection.ModelObject as WellPoint));
                    }
                    return;
                }

                // A viewport is matched by Id against the flux viewports, pressure inspectors and
                // piping inspectors of the current stage's water; each collection that holds it
                // asks its own Yes/No question and registers its own delete action.
                if (ApplicationService.CurrentSelection.ModelObject is ViewPort)
                {

                    var stage = Stage;
                    // Without a stage or its water data the viewport is left in place.
                    if (stage != null && stage.Water != null)
                    {
                        var fluxViewPort = stage.Water.FluxViewPorts.Where(o => o.Id == ApplicationService.CurrentSelection.ModelObject.Id).FirstOrDefault();

                        if (fluxViewPort != null)
                        {
                            if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                CommandManager.RegisterActionRequest(
                                    new DeleteFluxViewPortAction(ApplicationService.CurrentSelection.ModelObject as ViewPort));
                            }
                        }

                        var pressureInspector = stage.Water.PressureInspectors.Where(o => o.Id == ApplicationService.CurrentSelection.ModelObject.Id).FirstOrDefault();

                        if (pressureInspector != null)
                        {
                            if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                CommandManager.RegisterActionRequest(
                                    new DeletePressureInspectorAction(ApplicationService.CurrentSelection.ModelObject as ViewPort));
                            }
                        }

                        var pipingInspector = stage.Water.PipingInspectors.Where(o => o.Id == ApplicationService.CurrentSelection.ModelObject.Id).FirstOrDefault();

                        if (pipingInspector != null)
                        {
                            if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning,
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                CommandManager.RegisterActionRequest(
                                    new DeletePipingInspectorAction(ApplicationService.CurrentSelection.ModelObject as ViewPort));
                            }
                        }
                    }

                    return;
                }

                // Measures are deleted at once, with no confirmation prompt.
                if (ApplicationService.CurrentSelection.ModelObject is Measure)
                {
                    CommandManager.RegisterActionRequest(new DeleteMeasureAction(ApplicationService.CurrentSelection.ModelObject as Measure));
                    return;
                }

                // Leaders are deleted at once, with no confirmation prompt.
                if (ApplicationService.CurrentSelection.ModelObject is Leader)
                {
                    CommandManager.RegisterActionRequest(new DeleteLeaderAction(ApplicationService.CurrentSelection.ModelObject as Leader));
                    return;
                }
            }
        }

    }
}
