/*
 * Shows a window that plots a list of value pairs as circles on a canvas over a fixed background
 * image. The constructor maps each pair to canvas coordinates with a linear transform scaled to
 * the canvas size, and draws the last pair larger and in red. The close handlers dismiss the
 * window on mouse input.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ParatiePlus.UI.Component.View
{   /// <summary>
    /// Interaction logic for GenericGraphWithBackground.xaml
    /// </summary>
    public partial class GenericGraphWithBackground : Window
    {
        public GenericGraphWithBackground(List<System.Tuple<double, double>> pts)
        {
            InitializeComponent();

            double w = Graph.Width;
            double h = Graph.Height;
            double r = 2.5;

            SolidColorBrush color1 = new SolidColorBrush(Colors.Beige);
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = new BitmapImage(new System.Uri("pack://application:,,,/UI/Skin/Icon/MiscellImages/marchetti_and_crapps_81.png", System.UriKind.RelativeOrAbsolute));
            Graph.Background = brush;

            int i = 0;
            foreach (var tuple in pts)
            {
                i++;
                // The counter reaches pts.Count only on the final element, so only that point gets
                // radius 4.5 and a red fill; an empty list draws nothing.
                if (i == pts.Count)
                {   //the results point
                    r = 4.5; color1 = new SolidColorBrush(Colors.Red);
                }

                double dens = tuple.Item1;
                double vtm = tuple.Item2;
                // The mapping is linear and scaled by w/860 and h/1159. For example, Item1 = -1
                // gives x = 173*w/860 and Item2 = 0.699 gives y = 1043*h/1159; a larger Item2
                // moves the point up.
                double x = (173 + (dens + 1) / 1.699 * 587) * w / 860;
                double y = (1043 - (vtm - 0.699) / 2.6020000000000003 * 870) * h / 1159;

                Ellipse myEllipse = new Ellipse();
                myEllipse.Width = 2 * r; myEllipse.Height = 2 * r;
                myEllipse.Stroke = new SolidColorBrush(Colors.Black);
                myEllipse.StrokeThickness = 2;
                myEllipse.Fill = color1;

                // Offsetting by the radius centres the circle on the mapped point.
                Canvas.SetLeft(myEllipse, x - r);
                Canvas.SetTop(myEllipse, y - r);
                Graph.Children.Add(myEllipse);
            }
        }

        private void close(object sender, MouseEventArgs e)
        {
            Close();
        }
        private void close(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
