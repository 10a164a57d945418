/*
 * Dialog window that hands itself to the view model created by its XAML DataContext, then
 * initializes that view model with the chosen design section.
 */
using System.Windows;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    public partial class SlopeStabilityOptionsView : Window
    {
        public SlopeStabilityOptionsView(DesignSection designSection)
        {
            InitializeComponent();
            (DataContext as ViewModel.SlopeStabilityOptionsViewModel).View = this;
            (DataContext as ViewModel.SlopeStabilityOptionsViewModel).Init(designSection);
        }
    }
}
