using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class AlfaCorrelationGraphView : Window
    {
        /// <summary>
        /// The wall height is passed to the view model, which is taken from the DataContext set in
        /// XAML.
        /// </summary>
        public AlfaCorrelationGraphView(double wallHeight)
        {
            InitializeComponent();
            (DataContext as AlfaCorrelationGraphViewModel).setView(this, wallHeight);
        }
    }
}
