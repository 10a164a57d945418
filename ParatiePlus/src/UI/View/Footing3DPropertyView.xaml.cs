/*
 * Footing property window: the footing goes to the view model, and the Z box follows the transfer
 * object's placed-at-surface flag.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per Footing3DPropertyView.xaml
    /// </summary>
    public partial class Footing3DPropertyView : Window
    {
        public Footing3DPropertyView(ParatiePlusModel.Model.ModelObject.Footing3D footing3D)
        {
            InitializeComponent();
            (DataContext as Footing3DPropertyViewModel).View = this;
            (DataContext as Footing3DPropertyViewModel).Init(footing3D);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            TransferObject.Footing3DTO f = (DataContext as Footing3DPropertyViewModel).Footing3DTO;
            // Does nothing until a transfer object exists, and branches on its PlacedAtSurface
            // flag rather than on the sender's state.
            if (f != null)
            {
                if (f.PlacedAtSurface)
                {
                    (DataContext as Footing3DPropertyViewModel).SetZSurface();
                    // Pulls the Z written by SetZSurface back into the box before it is disabled.
                    TxtBox_Z.GetBindingExpression(Component.View.EfgTextBox.PhysicalBaseProperty).UpdateTarget();

                    TxtBox_Z.IsEnabled = false;
                }
                else
                {
                    TxtBox_Z.IsEnabled = true;
                }
            }

        }
    }
}
