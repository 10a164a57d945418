/*
 * Popup list that shows relation rows, each a title, a formula control and a description, beside a
 * button on a canvas. Assigning the items measures every row off-screen to find a content width
 * and total height. The Initialized handlers record the grid margin and border sizes. When the
 * list loads, these figures set its width, and the popup is flipped left or up if it would run
 * past the window edge. Each row's Grid_Loaded then removes the empty parts and applies a shared
 * width.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Logica di interazione per RelationsListForSoilEstimate.xaml
    /// </summary>
    public partial class RelationsListForSoilEstimate : UserControl
    {
        /// <summary>
        /// maxDesiredGridWidth caps how far a long description may widen the list; 235 is the
        /// default cap.
        /// </summary>
        public RelationsListForSoilEstimate(Button button=null, Canvas canvas=null, double maxDesiredGridWidth=235)
        {
            this.maxDesiredGridWidth = maxDesiredGridWidth;
            InitializeComponent();
            // Without both a button and a canvas the control is not added anywhere, and
            // windowPosition stays null, so RelationsListBox_Loaded skips positioning.
            if (button != null && canvas != null)
            {
                father = canvas;
                window = Window.GetWindow(button);
                // absolutePosition is the button's top-left corner in canvas coordinates and feeds
                // Canvas.SetLeft/SetTop; windowPosition is the same corner in window coordinates
                // and is tested against the window size.
                var tran = button.TransformToVisual(canvas);
                absolutePosition = tran.Transform(new Point(0, 0));
                windowPosition = button.TransformToAncestor(window).Transform(new Point(0, 0));
                canvas.Children.Add(this);
                buttonWidth = button.RenderSize.Width;
            }
        }

        Grid myGrid { get; set; }

        double myGridWidth { get; set; }

        double maxDesiredGridWidth { get; set; }
        
        double desiredGridWidth { get; set; }
        double desiredDescriptionWidth { get; set; }
        
        double gridMargin { get; set; }

        double cornerRadious { get; set; }

        double cornerThickness { get; set; }

        double desiredGridHeight { get; set; }

        int nItems { get; set; }

        Point? absolutePosition { get; set; }

        Point? windowPosition { get; set; }

        Canvas father { get; set; }

        Window window { get; set; }

        double buttonWidth { get; set; }

        /// <summary>
        /// Write-only; every assignment re-runs the measurement, so the list must be set before it
        /// loads.
        /// </summary>
        public List<SoilEstimateRelation2Row> RelationsListItemsSource
        {
            set
            {
                RelationsListBox.ItemsSource = value;
                DesiredWidth();
            }
        }


        /// <summary>
        /// Any nonzero value overrides the computed list width in RelationsListBox_Loaded.
        /// </summary>
        public double RelationListBoxWidth { get; set; }

        /// <summary>
        /// A positive value gives every row grid this width; zero or less leaves the measured
        /// desiredGridWidth.
        /// </summary>
        public double GridWidth
        {
            set
            {
                myGridWidth = value;
            }
        }

        /// <summary>
        /// Runs once per row template and assumes the title, formula and description are children
        /// 0, 1 and 2.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            myGrid=sender as Grid;
            var data=myGrid.DataContext as SoilEstimateRelation2Row;
            var l=new List<int>();
            // Indexes are collected from highest to lowest, so removing one never shifts another
            // still to be removed; with an empty title and description, l is [2, 0].
            if (data.DescriptionRelation == String.Empty)
            {
                l.Add(2);
            }
            if (data.FormulaControl == null)
            {
                l.Add(1);
            }
            if (data.TitleRelation == String.Empty)
            {
                l.Add(0);
            }
            foreach (var i in l)
            {
                myGrid.Children.RemoveAt(i);
            }
            if(myGridWidth>0)
            {
                myGrid.Width = myGridWidth;
            }
            else
            {
                myGrid.Width = desiredGridWidth;
            }
        }

        /// <summary>
        /// Only titles and formula controls widen desiredGridWidth; descriptions are tracked in
        /// desiredDescriptionWidth, which RelationsListBox_Loaded may use later. Height adds up
        /// every measured part of every row.
        /// </summary>
        public void DesiredWidth()
        {
            double tbMargin = 0.5;
            // Throwaway TextBlocks styled with size 12 bold for titles and size 10 italic for
            // descriptions are reused for each row.
            var t= new TextBlock() { Margin = new Thickness(tbMargin), FontSize = 12, FontWeight = FontWeights.Bold};
            var td = new TextBlock() { Margin = new Thickness(tbMargin), FontSize = 10, FontStyle = FontStyles.Italic};
            desiredGridHeight = 0;
            // Measuring against infinite space returns each element's natural, unwrapped size.
            Size taille = new Size(Double.PositiveInfinity ,Double.PositiveInfinity);
            // Every item must be a SoilEstimateRelation2Row, or the foreach cast throws.
            foreach (SoilEstimateRelation2Row row in (RelationsListBox.ItemsSource))
            {
                if (row.DescriptionRelation != String.Empty)
                {
                    td.Text = row.DescriptionRelation;
                    td.Measure(taille);
                    if (td.DesiredSize.Width > desiredDescriptionWidth)
                    {
                        desiredDescriptionWidth = td.DesiredSize.Width;
                    }
                    desiredGridHeight=desiredGridHeight+td.DesiredSize.Height;
                }
                if (row.FormulaControl != null)
                {
                    UserControl c = new UserControl() { Margin = new Thickness(tbMargin) };
                    c.Content = row.FormulaControl;
                    c.Measure(taille);
                    if (c.DesiredSize.Width > desiredGridWidth)
                    {
                        desiredGridWidth = c.DesiredSize.Width;
                    }
                    desiredGridHeight = desiredGridHeight + c.DesiredSize.Height;
                    // The formula control is detached here because an element can have only one
                    // logical parent, and the list template must host it later.
                    c.Content = null;
                }
                if (row.TitleRelation != String.Empty)
                {
                    t.Text = row.TitleRelation;
                    t.Measure(taille);
                    if (t.DesiredSize.Width > desiredGridWidth)
                    {
                        desiredGridWidth = t.DesiredSize.Width;
                    }
                    desiredGridHeight = desiredGridHeight + t.DesiredSize.Height;
                }
            }
        }

        /// <summary>
        /// descendant the VisualTree of the depObj
        /// </summary>
        /// <param name="depObj">The root DependencyObject </param>
        /// <returns>the ScrollViewer if found, otherwiser null</returns>
        
        private ScrollViewer GetScrollViewer(DependencyObject depObj)
        {
            // Depth-first search that returns the first ScrollViewer found, starting with depObj
            // itself.
            if (depObj is ScrollViewer)
            {
                return depObj as ScrollViewer;
            }

            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);

                var result = GetScrollViewer(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void RelationsListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var g= sender as ListBox;
            // Zero means no width was requested, so the width is computed from the measurements.
            if (RelationListBoxWidth == 0)
            {
                // Example: with a 150 formula width, a 300 description width and a 235 cap, the
                // width becomes 235; with a 200 description width it becomes 200.
                if ((desiredDescriptionWidth > 0) && (desiredDescriptionWidth > desiredGridWidth) && (desiredGridWidth < maxDesiredGridWidth))
                {
                    if (desiredDescriptionWidth < maxDesiredGridWidth)
                    {
                        desiredGridWidth = desiredDescriptionWidth;
                    }
                    else
                    {
                        desiredGridWidth = maxDesiredGridWidth;
                    }
                }
                // The list is sized to the content plus the grid's horizontal margin, the border's
                // right corner radii and its left and right thickness.
                g.Width = desiredGridWidth + gridMargin + cornerRadious + cornerThickness;
                // Each item adds cornerRadious + gridMargin - cornerThickness to the height used
                // for vertical placement.
                desiredGridHeight = desiredGridHeight + RelationsListBox.Items.Count * (cornerRadious + gridMargin - cornerThickness);
                var sv=GetScrollViewer(g);
                if((sv!=null)&& (sv.ComputedVerticalScrollBarVisibility== Visibility.Visible))
                {
                    // A visible vertical scrollbar takes content space, so its system width is
                    // added.
                    g.Width += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                }
            }
            else
            {
                g.Width = RelationListBoxWidth;
            }
            if (windowPosition.HasValue)
            {
                // Example: a button at window x 600, 30 wide, with a 235-wide list in an 800-wide
                // window gives 865 > 800, so the list opens to the left of the button, otherwise
                // to its right.
                if (windowPosition.Value.X + g.Width + buttonWidth > window.ActualWidth)
                {
                    Canvas.SetLeft(this, absolutePosition.Value.X - g.Width);
                }
                else
                {
                    Canvas.SetLeft(this, absolutePosition.Value.X + buttonWidth);
                }
                // If the list would run below the window, its bottom is aligned with the button's
                // top instead.
                if (windowPosition.Value.Y + desiredGridHeight > window.ActualHeight)
                {
                    Canvas.SetTop(this, absolutePosition.Value.Y - desiredGridHeight);
                }
                else
                {
                    Canvas.SetTop(this, absolutePosition.Value.Y);
                }
            }
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            Grid gd= sender as Grid;
            // Only the horizontal margin is recorded, for use in the list width and per-item
            // height.
            gridMargin = gd.Margin.Left + gd.Margin.Right;
        }

        private void Bordo2_Initialized(object sender, EventArgs e)
        {
            Border bd2 = sender as Border;
            // cornerRadious counts both right-hand radii and both side thicknesses, so
            // cornerThickness is included in it.
            cornerRadious = bd2.CornerRadius.TopRight + bd2.CornerRadius.BottomRight + bd2.BorderThickness.Right + bd2.BorderThickness.Left;
            cornerThickness = bd2.BorderThickness.Right + bd2.BorderThickness.Left;
        }
    }
}
