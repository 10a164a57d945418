/*
 * Plots a list of (x, y) pairs as circles on the March canvas. Each pair goes through a fixed
 * linear mapping and is then scaled to the canvas's current width and height. Every point is a
 * beige circle of radius 2.5, except the last one, which is red with radius 4.5. Mouse events
 * bound to either close overload shut the window.
 */
using ParatiePlus.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per Marchetti_Crapps_81.xaml
    /// </summary>
    public partial class Marchetti_Crapps_81 : Window
    {
        /// <summary>
        /// An empty list draws nothing. The XAML must be loaded first, because the scaling reads
        /// March.Width and March.Height.
        /// </summary>
        public Marchetti_Crapps_81(List<Tuple<double, double>> pts)
        {
            InitializeComponent();
            double dd = March.Width;
            double dh = March.Height;
            double radius = 2.5;
            SolidColorBrush ws = new SolidColorBrush(Colors.Beige);
            int i = 0;
            foreach (var x in pts) {
                i++;
                // The counter equals the list count only on the final item, so only that point is
                // highlighted.
                if (i == pts.Count)
                {
                    radius = 4.5;
                    ws = new SolidColorBrush(Colors.Red);
                }
                var x1 = x.Item1;
                var y = x.Item2;
                // x from -1 to 0.699 maps linearly from 173 to 760 before scaling: x = -1 gives
                // 173, and x = 0.699 gives 173 + 587 = 760.
                double xx = 173 + (x1 + 1) / 1.699 * 587;
                // Scales from an 860-wide layout to the canvas width; if the width is 430, 760
                // becomes 380.
                xx = xx * dd / 860;
                // y runs the other way: y = 0.699 gives 1043, and y = 3.301 gives 1043 - 870 =
                // 173, so larger values sit higher on screen.
                double yy = 1043 - (y - 0.699) / 2.602 * 870;
                yy = yy * dh / 1159;
                Ellipse el = new Ellipse();
                el.Width = 2 * radius;
                el.Height = 2 * radius;
                el.Stroke = new SolidColorBrush(Colors.Black);
                el.StrokeThickness = 2;
                el.Fill = ws;
                // Subtracting the radius centres the circle on the mapped point, because Canvas
                // positions set its top-left corner.
                Canvas.SetLeft(el, xx - radius);
                Canvas.SetTop(el, yy - radius);
                March.Children.Add(el);
            }
        }

        private void close(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        private void close(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
