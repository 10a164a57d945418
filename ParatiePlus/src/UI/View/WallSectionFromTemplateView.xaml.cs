/*
 * Code-behind for a window whose view model is created by the XAML; the constructor hands the
 * window to it, and Destroy detaches both sides before closing.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per WallSectionFromTemplateView.xaml
    /// </summary>
    public partial class WallSectionFromTemplateView : Window
    {
        public WallSectionFromTemplateView()
        {
            InitializeComponent();
            ((WallSectionFromTemplateViewModel)DataContext).View = this;
        }

        public void Destroy()
        {
            ((WallSectionFromTemplateViewModel)DataContext).EventsUnregistration();
            ((WallSectionFromTemplateViewModel)DataContext).View = null;
            // Cleared only after the two calls above, which still reach the view model through
            // DataContext.
            DataContext = null;
            this.Close();
        }
    }
}
