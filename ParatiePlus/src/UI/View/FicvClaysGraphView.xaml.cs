/*
 * Shows a graph window whose view model, taken from the DataContext set by InitializeComponent,
 * receives the window and the PI value.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Point = System.Windows.Point;

namespace ParatiePlus.UI.View
{
    public partial class FicvClaysGraphView : Window
    {
        public FicvClaysGraphView(double PI)
        {
            InitializeComponent();
            (DataContext as FicvClaysGraphViewModel).setView(this, PI);
        }
    }

}
