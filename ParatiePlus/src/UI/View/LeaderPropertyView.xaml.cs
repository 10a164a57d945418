/*
 * Opens a window for a given Leader: the XAML-created view model gets a back-reference to this
 * window and is then initialised with that leader.
 */
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per LeaderPropertyView.xaml
    /// </summary>
    public partial class LeaderPropertyView : Window
    {
        public LeaderPropertyView(Leader leader)
        {
            InitializeComponent();
            ((LeaderPropertyViewModel)DataContext).View = this;
            ((LeaderPropertyViewModel)DataContext).Init(leader);
        }
    }
}
