using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class DesignPropertyView : Window
    {
        /// <summary>
        /// View is set before Init, which adds its pick-list canvas to MainContainer.
        /// </summary>
        public DesignPropertyView()
        {
            InitializeComponent();
            (DataContext as DesignPropertyViewModel).View = this;
            (DataContext as DesignPropertyViewModel).Init();
        }

        public void Destroy()
        {
            (DataContext as DesignPropertyViewModel).View = null;
            DataContext = null;
        }

        /// <summary>
        /// The code combos take their first value when Init sets DesignPropertyTO; only a change from a previous code
        /// loads that code's factors, so opening the dialog keeps the saved ones. The index follows the enum's order.
        /// </summary>
        private void ConcreteCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && DataContext is DesignPropertyViewModel viewModel)
                viewModel.UpdateConcreteParameters(ConcreteCode.SelectedIndex);
        }

        private void SteelCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && DataContext is DesignPropertyViewModel viewModel)
                viewModel.UpdateSteelParameters(SteelCode.SelectedIndex);
        }

        /// <summary>
        /// The tieback factors are enabled through a converter on the whole DesignPropertyTO, which nothing raises
        /// when only the tieback code changes, so their IsEnabled is read again here.
        /// </summary>
        private void TiebackCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var box in new[] { TiebackSafetyFactorBox, XsiA3Box, GammaSBox })
                box?.GetBindingExpression(IsEnabledProperty)?.UpdateTarget();
        }
    }
}
