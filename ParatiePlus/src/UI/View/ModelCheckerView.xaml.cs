/*
 * Window code-behind that loads its XAML, hands itself to the view model taken from DataContext,
 * and then calls Init.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class ModelCheckerView : Window
    {
        public ModelCheckerView()
        {
            InitializeComponent();

            ((ModelCheckerViewModel)this.DataContext).View = this;
            ((ModelCheckerViewModel)this.DataContext).Init();
        }
    }
}
