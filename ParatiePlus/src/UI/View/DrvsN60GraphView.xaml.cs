using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per DrvsN60GraphView.xaml
    /// </summary>
    public partial class DrvsN60GraphView : Window
    {

        /// <summary>
        /// N60 is passed on to the view model together with the window, after the XAML has created
        /// it.
        /// </summary>
        public DrvsN60GraphView(double N60)
        {
            // Required to initialize variables
            InitializeComponent();

            (this.DataContext as DrvsN60GraphViewModel).setView(this, N60);
        }

    }
}
