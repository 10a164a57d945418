/*
 * Graph window that hands itself and the Dr argument to the FipeakSchmertmannGraphViewModel found
 * in the DataContext after InitializeComponent.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Point = System.Windows.Point;

namespace ParatiePlus.UI.View
{
    public partial class FipeakSchmertmannGraphView : Window
    {
        public FipeakSchmertmannGraphView(double Dr)
        {
            InitializeComponent();
            (DataContext as FipeakSchmertmannGraphViewModel).setView(this, Dr);
        }
    }

}
