/*
 * Window that only loads its XAML; its constructor takes no data and links no view model.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SlabSectionCatalogView.xaml
    /// </summary>
    public partial class SlabSectionCatalogView : Window
    {
        public SlabSectionCatalogView()
        {
            InitializeComponent();
        }
    }
}
