/*
 * Property window whose view model, set as DataContext by InitializeComponent, is given the window
 * and then initialised without arguments.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class Flac2DPropertyView : Window
    {
        public Flac2DPropertyView()
        {
            InitializeComponent();
            (DataContext as Flac2DPropertyViewModel).View = this;
            (DataContext as Flac2DPropertyViewModel).Init();
        }


    }
}
