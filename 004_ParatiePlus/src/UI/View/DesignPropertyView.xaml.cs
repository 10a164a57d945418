using ParatiePlus.UI.ViewModel;
using System.Windows;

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
    }
}
