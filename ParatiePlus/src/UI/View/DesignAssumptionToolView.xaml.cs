using ParatiePlus.UI.ViewModel;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Tool panel choosing the current design assumption; setting View registers the view model's
    /// handlers.
    /// </summary>
    public partial class DesignAssumptionToolView : UserControl
    {
        public DesignAssumptionToolView()
        {
            InitializeComponent();
            (DataContext as DesignAssumptionToolViewModel).View = this;
        }
    }
}
