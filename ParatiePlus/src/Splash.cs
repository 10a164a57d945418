/*
 * Splash window that shows the version string passed in. When ApplicationService reports JustVSP,
 * its background is replaced by a different splash image.
 */
namespace ParatiePlus
{
    using ParatiePlus.Util;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window
    {
        public Splash(string v)
        {
            this.InitializeComponent();
            this.lblVersion.Content = v;

            if (ServiceLocator.ApplicationService.JustVSP)
            {
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/ParatiePlus;component/Data/Image/SplashScreenAppVSP.png"));
                brush.Stretch = Stretch.Uniform;
                // A viewbox 1.5 times the image height places the picture in the upper two thirds
                // of the mapped area, with empty space below it.
                brush.Viewbox = new Rect(0, 0, 1, 1.5);
                brush.Freeze();

                this.Background = brush;
            }
        }
    }
}
