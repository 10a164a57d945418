using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for RakerPropertyView.xaml
    /// </summary>
    public partial class RakerPropertyView : Window
    {
        /// <summary>
        /// Dialog for editing a single raker; the view model is supplied by the XAML DataContext
        /// and is handed this window before Init so it can call back into the view.
        /// </summary>
        public RakerPropertyView(Raker raker)
        {
            InitializeComponent();
            (this.DataContext as RakerPropertyViewModel).View = this;
            (this.DataContext as RakerPropertyViewModel).Init(raker);
        }

        /// <summary>
        /// The sections ObjectDataProvider is refreshed, as it only updates when the model is recalculated
        /// Since we deal with a single raker, we should update the sections everytime
        /// </summary>
        public void UpdateSections()
        {
            ((this.FindResource("sectionsSource") as ObjectDataProvider).ObjectInstance as SectionsSource).RefreshData();

            // The Sections list is rebound to a fresh SectionsSource, so it picks up the raker
            // sections as they are now rather than the instance held by the resource.
            Sections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = new SectionsSource().RakerSections });
        }

        /// <summary>
        /// Focuses and selects a cell on its first click, so a later click starts editing; a cell
        /// already in edit mode is left alone.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;

            // Only allow editing when the cell has been already selected
            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                    cell.Focus();

                if (!cell.IsSelected)
                    cell.IsSelected = true;
            }
        }
    }
}
