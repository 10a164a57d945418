/*
 * Tree view code-behind that forwards double-clicks to the view model taken from DataContext. A
 * right-click first focuses the tree item under the pointer, so that item is the target of any
 * context menu.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    public partial class ModelExplorerView
    {
        public ModelExplorerView()
        {
            InitializeComponent();

            ((ModelExplorerViewModel)this.DataContext).SetView(this);
        }

        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click source is usually an inner element of the item, such as its text, so the
            // search walks up to the enclosing TreeViewItem.
            var treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns null when no ancestor is a TreeViewItem, as for a click on empty tree space.
        /// </summary>
        static TreeViewItem? VisualUpwardSearch(DependencyObject? source)
        {
            while (source != null && source is not TreeViewItem)
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        private void Tree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double-click reaches the view model; single clicks still
            // select normally.
            if (e.ClickCount == 2)
            {
                ((ModelExplorerViewModel)this.DataContext).DoubleClick(sender, e);
            }
        }
    }
}
