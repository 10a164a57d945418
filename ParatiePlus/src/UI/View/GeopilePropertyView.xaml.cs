/*
 * Code-behind for the geopile property editor: it passes the geopile to the XAML-supplied view
 * model and follows the same cell-click and canvas-clearing pattern as the geogrid editor. It also
 * forwards section combo-box selection changes to the view model. UpdateSections can rebuild that
 * combo box's item source on demand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View;

public partial class GeopilePropertyView
{
    public GeopilePropertyView(ParatiePlusModel.Model.ModelObject.Geopile geopile)
    {
        InitializeComponent();
        ((ViewModel.GeopilePropertyViewModel)DataContext).View = this;
        ((ViewModel.GeopilePropertyViewModel)DataContext).Init(geopile);
    }

    #region CellSelection
    private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only cells not in edit mode are focused and selected, so a single click is enough to
        // select a cell without interrupting an edit.
        var dataGridCell = sender as DataGridCell;
        if (!dataGridCell.IsEditing)
        {
            if (!dataGridCell.IsFocused)
            {
                dataGridCell.Focus();
            }

            if (!dataGridCell.IsSelected)
            {
                dataGridCell.IsSelected = true;
            }
        }
    }

    private void View_MouseDown(object sender, MouseButtonEventArgs e)
    {
        var relationListCanvas = ((ViewModel.GeopilePropertyViewModel)DataContext).RelationListCanvas;
        if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
        {
            relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
        }

        return;
    }

    private void View_GotMouseCapture(object sender, MouseEventArgs e)
    {
        var relativeInWindow = e.GetPosition(null);
        var hitTestResult = VisualTreeHelper.HitTest(this, relativeInWindow);
        if (hitTestResult != null)
        {
            // Hits on a Border, TextBlock, Image or ScrollChrome keep the canvas contents; any
            // other visual hit clears them.
            if (!(hitTestResult.VisualHit is Border) && !(hitTestResult.VisualHit is TextBlock) && !(hitTestResult.VisualHit is System.Windows.Controls.Image) && !(hitTestResult.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome))
            {
                var relationListCanvas = ((ViewModel.GeopilePropertyViewModel)DataContext).RelationListCanvas;
                if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
                {
                    relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                }
            }
        }
    }

    private void View_GotFocus(object sender, RoutedEventArgs e)
    {
        // Focus arriving on a ListBoxItem keeps the canvas, so moving into a list entry does not
        // clear it.
        if (e.OriginalSource is not ListBoxItem)
        {
            var relationListCanvas = ((ViewModel.GeopilePropertyViewModel)DataContext).RelationListCanvas;
            if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
            {
                relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
            }
        }
    }

    private void Sections_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        (DataContext as ViewModel.GeopilePropertyViewModel).UpdateSelectedDia();
    }

    public void UpdateSections()
    {
        ((FindResource("sectionsSource") as ObjectDataProvider).ObjectInstance as Util.SectionsSource).RefreshData();

        // The binding uses WallSections from a newly constructed SectionsSource rather than the
        // shared resource instance, and SetBinding replaces any ItemsSource binding declared in
        // XAML.
        Binding ItemsSourceParameter = new Binding()
        {
            Source = new Util.SectionsSource().WallSections,
        };

        Sections.SetBinding(ComboBox.ItemsSourceProperty, ItemsSourceParameter);
    }
    #endregion
}
