using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// The object tree with each element's activation flag per stage; OK records the changed flags.
    /// </summary>
    public partial class AlberoView : Window
    {
        public AlberoView()
        {
            InitializeComponent();
            (DataContext as AlberoViewModel).View = this;
            (DataContext as AlberoViewModel).GenerateItems();
        }

        /// <summary>
        /// A stage flag is a bool? item of its node's Stage list, which a binding cannot write back, so the ticked box
        /// writes its own slot (the index of its container); OK then finds the flag changed.
        /// </summary>
        private void StageFlag_Click(object sender, RoutedEventArgs e)
        {
            var box = (CheckBox)sender;
            var container = (ContentPresenter)box.TemplatedParent;
            var flags = ItemsControl.ItemsControlFromItemContainer(container);
            ((TreeNodeModel)flags.DataContext).Stage[flags.ItemContainerGenerator.IndexFromContainer(container)] = box.IsChecked;
        }
    }
}
