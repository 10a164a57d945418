/*
 * Editing window for one design section. The constructor links the view model to the window and
 * initializes it with the section. Destroy undoes both links.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class DesignSectionPropertyView : Window
    {
        /// <summary>
        /// A null section edits the section of the current stage.
        /// </summary>
        public DesignSectionPropertyView(DesignSection designSection)
        {
            // The DataContext cast below runs only after InitializeComponent has loaded the XAML.
            InitializeComponent();
            (DataContext as DesignSectionPropertyViewModel).View = this;
            (DataContext as DesignSectionPropertyViewModel).Init(designSection);
        }

        public void Destroy()
        {
            (DataContext as DesignSectionPropertyViewModel).EventsUnregistration();
            (DataContext as DesignSectionPropertyViewModel).View = null;
            // DataContext is cleared last, so the two casts above still find the view model.
            DataContext = null;
        }
    }
}
