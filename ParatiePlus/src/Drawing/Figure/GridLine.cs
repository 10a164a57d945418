/*
 * Builds the shapes of a drawing grid: dashed grid and axis lines plus a rectangular border, all
 * styled from shared static settings made once in the static constructor. It also passes mouse
 * events through the grid. MouseAction hit-tests the main canvas at the pointer and collects every
 * visual under it. It then drops the grid-canvas shapes at the head of that list and raises the
 * same event on the first element left. This lets a grid line lying on top of a figure not swallow
 * clicks meant for that figure.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using log4net;
using System.Windows.Input;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Classe che raccoglie le informazioni e gli strumenti per il disegno del fondo
    /// </summary>
    public class GridLine
    {
        #region Members

        protected static DoubleCollection GridLineDashes;
        protected static DoubleCollection AxisGridLineDashes;
        protected static Brush GridLineStroke;
        protected static Brush AxisGridLineStroke;
        protected static Brush BorderLineStroke;
        /// <summary>
        /// One list is reused by every call: MyHitTestResult fills it during a hit test and
        /// MouseAction then reads and trims it.
        /// </summary>
        protected static List<object> hitResultsList;

        #endregion

        #region Private static functions

        private static readonly ILog logger = LogManager.GetLogger(typeof(GridLine));
        #endregion

        #region System functions

        static GridLine()
        {
            GridLineDashes = new() { 4, 2 };
            AxisGridLineDashes = new() { 10, 2 };

            GridLineStroke = Brushes.DarkGray;
            AxisGridLineStroke = Brushes.Black;
            BorderLineStroke = Brushes.Black;

            hitResultsList = [];
        }

        #endregion

        public static Line CreateGridLine(double startX, double startY, double endX, double endY, Canvas MainCanvas, Canvas GridCanvas)
        {
            Line gridLine = CreateCommonLine(startX, startY, endX, endY, MainCanvas, GridCanvas);

            gridLine.Stroke = GridLineStroke;
            gridLine.StrokeDashArray = GridLineDashes;

            return gridLine;
        }

        public static Line CreateAxisGridLine(double startX, double startY, double endX, double endY, Canvas MainCanvas, Canvas GridCanvas)
        {
            Line gridLine = CreateCommonLine(startX, startY, endX, endY, MainCanvas, GridCanvas);

            gridLine.Stroke = AxisGridLineStroke;
            gridLine.StrokeDashArray = AxisGridLineDashes;

            return gridLine;
        }

        /// <summary>
        /// Width and height are end minus start, so the end must not be left of or above the start.
        /// For example, (10,20) to (110,70) gives a 100 by 50 rectangle at left 10, top 20.
        /// </summary>
        public static System.Windows.Shapes.Rectangle CreateBorderLine(double startX, double startY, double endX, double endY)
        {
            System.Windows.Shapes.Rectangle BorderLine = new()
            {
                Width = endX - startX,
                Height = endY - startY,
            };

            Canvas.SetLeft(BorderLine, startX);
            Canvas.SetTop(BorderLine, startY);
            
            BorderLine.Stroke = BorderLineStroke;

            return BorderLine;
        }

        /// <summary>
        /// Creates a line with the settings shared by all grid lines
        /// </summary>
        private static Line CreateCommonLine(double startX, double startY, double endX, double endY, Canvas MainCanvas, Canvas GridCanvas)
        {
            Line gridLine = new() { StrokeThickness = 1d, X1 = startX, Y1 = startY, X2 = endX, Y2 = endY };

            return gridLine;
        }

        #region Mouse events
        public static void MouseAction(object sender, MouseEventArgs e, Canvas MainCanvas, Canvas GridCanvas)
        {
            var point = e.GetPosition(MainCanvas);

            // Clears results left over from the previous pointer event.
            hitResultsList.Clear();

            // WPF reports hits front-most first, and the callback continues through all z-levels,
            // so the list holds every visual under the point.
            VisualTreeHelper.HitTest(MainCanvas, null, new HitTestResultCallback(MyHitTestResult), new PointHitTestParameters(point));

            if (hitResultsList.Count > 0)
            {
                bool isGridLine = false;

                // Starts at -1 so the first increment tests index 0; the loop stops at the first
                // grid-canvas shape or at the last index.
                int objectIndex = -1;

                // The loop looks for the first shape on the grid canvas; if there is none, the
                // list is cleared and nothing is forwarded.
                do
                {
                    objectIndex++;

                    if (hitResultsList[objectIndex] is Shape line && line.Parent == GridCanvas)
                        isGridLine = true;
                }
                while (!isGridLine && objectIndex < hitResultsList.Count - 1);

                if (!isGridLine)
                    hitResultsList.Clear();

                //if is not in first position, all the objects before the gridline are removed and we got back to the first position
                if (isGridLine && objectIndex != 0)
                {
                    // Example: a grid shape at index 2 leads to two removals at the head, moving
                    // it to index 0.
                    for (int i = 0; i < objectIndex; i++)
                    {
                        hitResultsList.RemoveAt(0);
                    }
                }
                    
                // Removes consecutive grid-canvas shapes from the head and stops at the first
                // non-Shape. A Shape on another canvas is kept, and scanning goes on past it. i--
                // rechecks the slot that a removal shifted into.
                for (int i = 0; i < hitResultsList.Count; i++)
                {
                    if (!(hitResultsList[i] is Shape))
                    {
                        break;
                    }
                    if (((Shape)hitResultsList[i]).Parent == GridCanvas)
                    {
                        hitResultsList.RemoveAt(i);
                        i--;
                    }
                }

                for (int i = 0; i < hitResultsList.Count; i++)
                {
                    logger.Debug("Object under Grid Lines: " + hitResultsList[i]);
                }
            }


            // Re-raises the original MouseEventArgs on the first element left; the cast requires
            // it to be a UIElement.
            if (hitResultsList.Count > 0)
                ((UIElement)hitResultsList[0]).RaiseEvent(e);
        }

        private static HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            // Add the hit test result to the list that will be processed after the enumeration.
            hitResultsList.Add(result.VisualHit);

            // Set the behavior to return visuals at all z-order levels.
            return HitTestResultBehavior.Continue;
        }

        #endregion
    }
}
