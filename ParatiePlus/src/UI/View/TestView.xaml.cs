/*
 * Window whose code-behind only loads its XAML, so all of its behaviour comes from the markup and
 * bindings.
 */
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for TestView.xaml
    /// </summary>
    public partial class TestView : Window
    {
        
        public TestView()
        {
            InitializeComponent();
        } 
    }
}
