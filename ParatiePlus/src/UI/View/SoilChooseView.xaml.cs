/*
 * Soil-choice window for a layer. It links its view model to itself and initializes it with the
 * layer's transfer object.
 */
using System.Windows;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.View
{
    public partial class SoilChooseView : Window
    {
        public SoilChooseView(SoilLayerTO layerTO)
        {
            InitializeComponent();       
            (DataContext as ViewModel.SoilChooseViewModel).View = this;
            (DataContext as ViewModel.SoilChooseViewModel).Init(layerTO);
        }
    }
}
