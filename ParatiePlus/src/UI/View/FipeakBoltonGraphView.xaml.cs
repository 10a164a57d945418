/*
 * Shows a graph window; after InitializeComponent sets the DataContext, its view model gets this
 * window and the Dr value through setView.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Point = System.Windows.Point;
using Path = System.Windows.Shapes.Path;

namespace ParatiePlus.UI.View
{
    public partial class FipeakBoltonGraphView : Window
    {
        public FipeakBoltonGraphView(double Dr)
        {
            InitializeComponent();
            (DataContext as FipeakBoltonGraphViewModel).setView(this, Dr);
        }
    }

}
