using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class CurrentWallSectionView : Window
    {
        /// <summary>
        /// The element must be a wall element; View is set before Init, which draws the plots.
        /// </summary>
        public CurrentWallSectionView(BaseStructuralElement element)
        {
            InitializeComponent();
            (DataContext as CurrentWallSectionViewModel).View = this;
            (DataContext as CurrentWallSectionViewModel).Init(element);
        }
    }
}
