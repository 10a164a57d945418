using ParatiePlus.UI.ViewModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    public partial class ConcreteDomainView : Window
    {
        /// <summary>
        /// dom names the section to show; null or empty shows the first available one.
        /// </summary>
        public ConcreteDomainView(string dom)
        {
            InitializeComponent();
            (DataContext as ConcreteDomainViewModel).SetView(this, dom);
        }

        /// <summary>
        /// A click on a stage cell toggles that assumption and stage in the view model, which
        /// redraws the moments; column 1 of each row holds the assumption's Id.
        /// </summary>
        private void SelectionGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            e.Cancel = true;
            (DataContext as ConcreteDomainViewModel).SelectOrDeselectItem(((DataRowView)e.Row.Item)[1].ToString(), e.Column.DisplayIndex);
        }
    }
}
