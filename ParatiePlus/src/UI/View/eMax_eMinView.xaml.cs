using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per eMax_eMinView.xaml
    /// </summary>
    public partial class eMax_eMinView : Window
    {
        /// <summary>
        /// The DataContext is set in XAML; no view reference is passed to it.
        /// </summary>
        public eMax_eMinView()
        {
            // Required to initialize variables
            InitializeComponent();
        }        
    }
}
