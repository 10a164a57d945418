/*
 * Code-behind for the geogrid property editor: it hands the geogrid to the view model that the
 * XAML supplies as DataContext. Its handlers let a DataGrid cell become focused and selected with
 * one click. They also clear the view model's RelationListCanvas when interaction moves elsewhere:
 * on any mouse down in the view, on mouse capture whose hit is not a Border, TextBlock, Image or
 * ScrollChrome, and on focus reaching anything but a ListBoxItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View;

/// <summary>
/// Logica di interazione per GeogridPropertyView.xaml
/// </summary>
public partial class GeogridPropertyView
{
    public GeogridPropertyView(ParatiePlusModel.Model.ModelObject.Geogrid geogrid)
    {
        InitializeComponent();
        ((ViewModel.GeogridPropertyViewModel)DataContext).View = this;
        ((ViewModel.GeogridPropertyViewModel)DataContext).Init(geogrid);
    }

    private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var dataGridCell = sender as DataGridCell;
        // Cells in edit mode are left alone so clicks inside the editor are not disturbed;
        // otherwise one click both focuses and selects the cell.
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
        var relationListCanvas = ((ViewModel.GeogridPropertyViewModel)DataContext).RelationListCanvas;
        if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
        {
            // Removing the range from 0 to Count empties the canvas; the Count check skips the
            // call when it is already empty.
            relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
        }

        return;
    }

    private void View_GotMouseCapture(object sender, MouseEventArgs e)
    {
        var relativeInWindow = e.GetPosition(null);
        // The pointer is measured against the window root and then hit-tested against this view,
        // returning the topmost visual under it.
        var hitTestResult = VisualTreeHelper.HitTest(this, relativeInWindow);
        if (hitTestResult != null)
        {
            if (!(hitTestResult.VisualHit is Border) && !(hitTestResult.VisualHit is TextBlock) && !(hitTestResult.VisualHit is System.Windows.Controls.Image) && !(hitTestResult.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome))
            {
                var relationListCanvas = ((ViewModel.GeogridPropertyViewModel)DataContext).RelationListCanvas;
                if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
                {
                    relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                }
            }
        }
    }

    private void View_GotFocus(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is not ListBoxItem)
        {
            var relationListCanvas = ((ViewModel.GeogridPropertyViewModel)DataContext).RelationListCanvas;
            if (relationListCanvas != null && relationListCanvas.Children.Count > 0)
            {
                relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
            }
        }
    }
}
