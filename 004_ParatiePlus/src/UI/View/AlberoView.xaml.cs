using ParatiePlus.UI.ViewModel;
using System.Windows;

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
    }
}
