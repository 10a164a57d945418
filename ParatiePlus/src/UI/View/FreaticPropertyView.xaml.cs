/*
 * Property window for a water object: after InitializeComponent sets the DataContext, the view
 * model is given the window first and then initialised with the water object.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for FreaticPropertyView.xaml
    /// </summary>
    public partial class FreaticPropertyView : Window
    {
        public FreaticPropertyView(ParatiePlusModel.Model.ModelObject.Water water)
        {
            InitializeComponent();
            (DataContext as FreaticPropertyViewModel).View = this;
            (DataContext as FreaticPropertyViewModel).Init(water);
        }
    }
}
