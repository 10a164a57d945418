using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Shown while the slope stability results are written into the project file.
    /// </summary>
    public partial class SaveVspResultsView : Window
    {
        public SaveVspResultsView()
        {
            InitializeComponent();
        }
    }
}
