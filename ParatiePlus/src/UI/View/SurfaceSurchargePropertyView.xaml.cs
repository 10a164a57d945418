/*
 * Opens a window for editing one surface surcharge. After InitializeComponent creates the view
 * model, the view model gets this window first and then the SurfaceSurcharge through Init;
 * this.DataContext and base.DataContext are the same property.
 */
using System.Windows;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SurfaceSurchargePropertyView.xaml
    /// </summary>
    public partial class SurfaceSurchargePropertyView : Window
    {
        public SurfaceSurchargePropertyView(SurfaceSurcharge surfaceSurcharge)
        {
            InitializeComponent();

            (this.DataContext as SurfaceSurchargePropertyViewModel).View = this;
            (base.DataContext as SurfaceSurchargePropertyViewModel).Init(surfaceSurcharge);
        }
    }
}
