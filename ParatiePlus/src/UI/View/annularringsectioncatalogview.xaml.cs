/*
 * Section catalog window for annular rings that links to its AnnularRingSectionCatalogViewModel
 * once the window has loaded, not in the constructor. The Loaded handler passes this window and
 * the view model's own AnnularRingSectionTO to SetView. It then runs CheckRadio on the section
 * type.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for AnnularRingSectionCatalogView.xaml
    /// </summary>
    public partial class AnnularRingSectionCatalogView : System.Windows.Window
    {
        public AnnularRingSectionCatalogView()
        {
            this.InitializeComponent();
            // Running in Loaded means a DataContext set between construction and display is the
            // one used. If DataContext is not this view model, the null-conditional skips SetView,
            // but CheckRadio's direct cast still needs it.
            this.Loaded += (_, __) =>
            {
                (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingSectionCatalogViewModel)?.SetView(this, (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingSectionCatalogViewModel).AnnularRingSectionTO);
                this.CheckRadio();
            };
        }

        public void CheckRadio()
        {
            if (((ParatiePlus.UI.ViewModel.AnnularRingSectionCatalogViewModel)this.DataContext).AnnularRingSectionTO != null)
            {
                switch (((ParatiePlus.UI.ViewModel.AnnularRingSectionCatalogViewModel)this.DataContext)
                        .AnnularRingSectionTO.AnnularRingSectionType)
                {
                    case AnnularRingSectionTypeEnum.H:
                        break;
                    case AnnularRingSectionTypeEnum.RECTANGULAR:
                        break;
                }
            }
        }

        public void Radio_Checked(object sender, RoutedEventArgs e)
        {
            _ = ((ParatiePlus.UI.ViewModel.AnnularRingSectionCatalogViewModel)this.DataContext).AnnularRingSectionTO;
        }

        private void AnnularRingSectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void listBoxWallSections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
