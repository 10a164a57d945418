using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Shown while the seepage results are written into the project file.
    /// </summary>
    public partial class SaveSeepageResultsView : Window
    {
        public SaveSeepageResultsView()
        {
            InitializeComponent();
        }
    }
}
