/*
 * Gives a soil layer figure a one-item menu for adding a point to the layer. Each time the menu
 * opens, OpenHandler converts the figure's last clicked screen point to model coordinates and
 * tests it against the layer's boundary segments. The item is enabled only when the click lies
 * within the mouse-over tolerance of a segment, and the projected point is stored in a field. The
 * add command then registers AddSoilLayerPointAction with that stored point, so it depends on the
 * opening handler having run first.
 */
using CommunityToolkit.Mvvm.Input;
using Clipper2Lib;
using FormulasLibrary;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using MenuItem = System.Windows.Controls.MenuItem;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.ContextMenu
{
    public class SoilLayerContextMenu
    {
        /// <summary>
        /// Written through ref by IsPointOnValidBoundary while the menu opens, and read by
        /// ExecuteAddPointCommand.
        /// </summary>
        private PointXZ point;

        public SoilLayerContextMenu(SoilLayerFigure figure) : this(figure, null)
        {
        }
        public SoilLayerContextMenu(SoilLayerFigure figure, Shape? shape)
        {
            Figure = figure;

            var addPointMenuItem = new MenuItem
            {
                Command = AddPointCommand,
                Header = SoilLayerFigureRes.AddPointCommand,
            };

            if (shape == null)
            {
                Figure.ShapeList[0].ContextMenu = new System.Windows.Controls.ContextMenu();
                Figure.ShapeList[0].ContextMenu.Items.Add(addPointMenuItem);
                // Subscribing to Opened makes the item's enabled state be worked out again on
                // every opening, from the latest click.
                Figure.ShapeList[0].ContextMenu.Opened += OpenHandler;
            }
            else
            {
                shape.ContextMenu = new System.Windows.Controls.ContextMenu();
                shape.ContextMenu.Items.Add(addPointMenuItem);
                shape.ContextMenu.Opened += OpenHandler;
            }
        }

        #region Fields
        #endregion

        ~SoilLayerContextMenu()
        {

        }

        #region Resource

        public SoilLayerFigure Figure { get; set; }

        #endregion Resource

        #region Command

        private RelayCommand? _addPointCommand;

        /// <summary>
        /// Gets the AddPointCommand.
        /// </summary>
        public RelayCommand AddPointCommand =>
            _addPointCommand
            ?? (_addPointCommand = new RelayCommand(ExecuteAddPointCommand));

        /// <summary>
        /// Method to invoke when the AddPointCommand command is executed.
        /// </summary>
        private void ExecuteAddPointCommand()
        {
            // Uses the point set during the last opening, not the current mouse position.
            CommandManager.RegisterActionRequest(new AddSoilLayerPointAction(Figure.ModelObject as SoilLayer, point));
        }

        /// <summary>
        /// Returns false for a point that AreNumberSimilar matches to the design section's xMin,
        /// xMax or zMin. Otherwise it looks for the first boundary segment the point is close
        /// enough to.
        /// </summary>
        private bool IsPointOnValidBoundary(PointXZ pointXZ, List<PointXZ> points, ref PointXZ? pointOnSegment)
        {
            // Cleared first, so a failed test leaves the stored point null.
            pointOnSegment = null;
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var ds = stage.Parent;
            PhysicalLength xMin = ds.XMin;
            var xMax = ds.XMax;
            var zMin = ds.ZMin;
            if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(pointXZ.X, xMin) ||
                FormulasLibrary.FormulasLibrary.AreNumberSimilar(pointXZ.X, xMax) ||
                FormulasLibrary.FormulasLibrary.AreNumberSimilar(pointXZ.Z, zMin))
                return false;
            // The points are treated as a closed ring, and the last segment joins the last point
            // back to the first. With 4 points the segments are 0-1, 1-2, 2-3 and 3-0.
            for (var i = 0; i < points.Count; i++)
            {
                var p1 = points[i];
                var p2 = i == points.Count - 1 ? points[0] : points[i + 1];
                // Swaps the endpoints so that p1 has the smaller X before the projection is
                // computed. The swap uses new PointXZ copies, so the list entries are not
                // reassigned.
                if (p1.X > p2.X) {
                    var t = new PointXZ(p1);
                    p1 = new PointXZ(p2);
                    p2 = new PointXZ(t);
                }

                var proj = GeometryUtil.calcProjection(p1, p2, pointXZ);
                var dist = GeometryUtil.dist2Punti(proj, pointXZ);
                // The model distance is scaled by the x and z screen factors, and the larger
                // result is compared with MouseOverThickness, so the tolerance is in screen units.
                // The first segment within tolerance wins.
                if (Math.Max(Figure.GeometryInfo.PUXS * dist, Figure.GeometryInfo.PUZS * dist) < ServiceLocator.ApplicationService.Setting.ViewSetting
                        .MouseOverThickness)
                {
                    pointOnSegment = proj;
                    return true;
                }
            }

            return false;
        }

        private PointXZ ConvertToXZ(Point point)
        {
            return Figure.GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Items[0] is the add-point item, the only item this class adds.
        /// </summary>
        private void OpenHandler(object sender, RoutedEventArgs e)
        {
            var c = e.Source as System.Windows.Controls.ContextMenu;
            if (c != null)
            {
                var p = c.Items[0] as MenuItem;
                if (p != null)
                {
                    Point pS = Figure.LastClickedPoint;
                    var pXZ = ConvertToXZ(pS);
                    if (IsPointOnValidBoundary(pXZ, Figure.PhysicalPoints, ref point))
                    {
                        p.IsEnabled = true;
                    }
                    else
                    {
                        p.IsEnabled = false;
                    }
                }
            }
        }
        #endregion Command
    }
}
