using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for FrictionView.xaml
    /// </summary>
    public partial class FrictionView : Window
    {
        /// <summary>
        /// No view model is attached here; the XAML declares no DataContext either.
        /// </summary>
        public FrictionView()
        {
            InitializeComponent();
        }
    }
}
