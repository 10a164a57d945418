/*
 * Edits a strut's properties in a window whose XAML-created view model receives the window and
 * then the strut. UpdateSections reloads the section list. A cell handler makes a clicked grid
 * cell focused and selected before the grid handles the press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View {
    /// <summary>
    ///     Interaction logic for StrutPropertyView.xaml
    /// </summary>
    public partial class StrutPropertyView : Window {
        public StrutPropertyView(Strut strut) {
            this.InitializeComponent();

            (this.DataContext as StrutPropertyViewModel).View = this;
            (this.DataContext as StrutPropertyViewModel).Init(strut);
        }

        /// <summary>
        /// Refreshes the SectionsSource held by the "sectionsSource" resource, then rebinds the
        /// Sections control to StrutSections of a newly created SectionsSource.
        /// </summary>
        public void UpdateSections() {
            var strutSectionSource = (this.FindResource("sectionsSource") as ObjectDataProvider).ObjectInstance as Util.SectionsSource;
            strutSectionSource.RefreshData();
            this.Sections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = new Util.SectionsSource().StrutSections });
        }

        /// <summary>
        /// A cell already in edit mode is left alone; otherwise it receives focus and selection on
        /// the preview of the mouse press.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var dataGridCell = sender as DataGridCell;
            if (!dataGridCell.IsEditing) {
                if (!dataGridCell.IsFocused) {
                    dataGridCell.Focus();
                }

                if (!dataGridCell.IsSelected) {
                    dataGridCell.IsSelected = true;
                }
            }
        }
    }
}
