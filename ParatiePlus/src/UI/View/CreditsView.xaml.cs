/*
 * Builds the credits window, then stores the window in its CreditsViewModel's View property.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class CreditsView : Window
    {
        public CreditsView()
        {
            InitializeComponent();
            (DataContext as CreditsViewModel).View = this;
        }
    }
}
