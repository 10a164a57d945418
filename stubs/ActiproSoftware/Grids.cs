// Stand-in for ActiproSoftware's WPF Grids: a TreeListView showing one root item as a plain WPF tree.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Grids
{
    public class TreeListView : TreeView
    {
        private object rootItem;

        public object RootItem
        {
            get => rootItem;
            set { rootItem = value; ItemsSource = value == null ? null : new[] { value }; }
        }

        public int FrozenColumnCount { get; set; }
    }
}
