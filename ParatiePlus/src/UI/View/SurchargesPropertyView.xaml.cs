/*
 * Opens a window for editing surcharges: the XAML builds the view model, which then receives this
 * window and the Surcharges object, in that order.
 */
using System.Windows;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    public partial class SurchargesPropertyView : Window
    {
        public SurchargesPropertyView(Surcharges surcharges)
        {
            InitializeComponent();

            (DataContext as SurchargesPropertyViewModel).View = this;
            (DataContext as SurchargesPropertyViewModel).Init(surcharges);
        }
    }
}
