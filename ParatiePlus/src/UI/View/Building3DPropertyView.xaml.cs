/*
 * Opens a property window for a Building3D: the view hands itself to its view model, then has the
 * view model initialize from the given object.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per Building3DPropertyView.xaml
    /// </summary>
    public partial class Building3DPropertyView : Window
    {
        public Building3DPropertyView(Building3D building3D)
        {
            InitializeComponent();
            (DataContext as Building3DPropertyViewModel).View = this;

            (DataContext as Building3DPropertyViewModel)?.Init(building3D);
        }
    }
}
