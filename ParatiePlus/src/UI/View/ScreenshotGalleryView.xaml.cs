using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    public partial class ScreenshotGalleryView : Window
    {
        /// <summary>
        /// Opens the gallery on the given screenshot, or on the first one when it is null.
        /// </summary>
        public ScreenshotGalleryView(Screenshot currentScreenshot)
        {
            InitializeComponent();
            (DataContext as ScreenshotGalleryViewModel).View = this;
            (DataContext as ScreenshotGalleryViewModel).Init(currentScreenshot);
        }

        /// <summary>
        /// Back to the image's own size (the Home key).
        /// </summary>
        public void ResetScale()
        {
            ImageScale.ScaleX = ImageScale.ScaleY = 1;
        }

        /// <summary>
        /// Ctrl + wheel zooms the image.
        /// </summary>
        private void Image_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                ImageScale.ScaleX = ImageScale.ScaleY = ImageScale.ScaleX * (e.Delta > 0 ? 1.1 : 1 / 1.1);
                e.Handled = true;
            }
        }
    }
}
