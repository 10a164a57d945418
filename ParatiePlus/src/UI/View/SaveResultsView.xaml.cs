using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Shown while the results are written into the project file.
    /// </summary>
    public partial class SaveResultsView : Window
    {
        public SaveResultsView()
        {
            InitializeComponent();
        }
    }
}
