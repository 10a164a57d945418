using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// The document tab of a design section: one tab per stage, each showing its StageView. The
    /// view model builds its tabs from the application's current stage, which is the stage passed
    /// in.
    /// </summary>
    public partial class DesignSectionView : UserControl
    {
        public DesignSectionView(Stage stage)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the tab is closed: the view model stops listening and destroys its stage
        /// views.
        /// </summary>
        public void Destroy()
        {
            DesignSectionViewModel viewModel = DataContext as DesignSectionViewModel;
            viewModel.EventsUnregistration();
            viewModel.Destroy();
            DataContext = null;
        }

        private void StageTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == sender)
            {
                (DataContext as DesignSectionViewModel)?.CheckApplicationStateForTabControl();
            }
        }
    }
}
