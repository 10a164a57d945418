/*
 * Code-behind for a WPF report wizard window that connects the window to its ReportWizardViewModel
 * and handles what XAML bindings alone do not. The constructor gives the view model a reference to
 * this window and then initialises it, and tab changes refresh the navigation buttons. The
 * drawing-option checkboxes are kept consistent: soil sub-options are enabled only while soil
 * drawing is on. Select-all and deselect-all walk the visual tree of the current tab to set its
 * checkboxes. On the envelope and Vsp grids, editable checkbox columns are rebuilt, Id columns are
 * hidden, and selecting a cell in display column 0 toggles that row through the view model.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.UI.View;

public partial class ReportWizardView : Window
{
    public ReportWizardView()
    {
        // The view model comes from the DataContext that the XAML sets here. If it is not a
        // ReportWizardViewModel, the as-cast yields null and the next line throws.
        InitializeComponent();
        (DataContext as ReportWizardViewModel).View = this;
        (DataContext as ReportWizardViewModel).Init();
    }

    private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        (DataContext as ReportWizardViewModel).UpdateNavigationButton();
    }

    /// <summary>
    /// Turning stage drawing off cascades down: soil drawing is cleared, and both soil sub-options
    /// are cleared and disabled. The null checks matter because the handler can fire while the XAML
    /// is still loading, before later named controls exist. A checkbox in the indeterminate state
    /// (IsChecked null) is left untouched.
    /// </summary>
    private void DrawStage_Chk_Unchecked(object sender, RoutedEventArgs e)
    {
        if (DrawSoil_Chk != null && DrawSoil_Chk.IsChecked.HasValue)
        {
            DrawSoil_Chk.IsChecked = false;
        }
        if (DrawSoilColor_Chk != null && DrawSoilColor_Chk.IsChecked.HasValue)
        {
            DrawSoilColor_Chk.IsChecked = false;
            DrawSoilColor_Chk.IsEnabled = false;
        }
        if (DrawSoilTexture_Chk != null && DrawSoilTexture_Chk.IsChecked.HasValue)
        {
            DrawSoilTexture_Chk.IsChecked = false;
            DrawSoilTexture_Chk.IsEnabled = false;
        }
    }

    /// <summary>
    /// This only re-enables the sub-options and leaves them unchecked, so the user must opt in
    /// again.
    /// </summary>
    private void DrawSoil_Chk_Checked(object sender, RoutedEventArgs e)
    {
        if (DrawSoilColor_Chk != null)
        {
            DrawSoilColor_Chk.IsEnabled = true;
        }
        if (DrawSoilTexture_Chk != null)
        {
            DrawSoilTexture_Chk.IsEnabled = true;
        }
    }

    /// <summary>
    /// This mirrors the checked handler but also clears the sub-options, so no colour or texture
    /// choice survives while soil drawing is off.
    /// </summary>
    private void DrawSoil_Chk_Unchecked(object sender, RoutedEventArgs e)
    {
        if (DrawSoilColor_Chk != null && DrawSoilColor_Chk.IsChecked.HasValue)
        {
            DrawSoilColor_Chk.IsChecked = false;
            DrawSoilColor_Chk.IsEnabled = false;
        }
        if (DrawSoilTexture_Chk != null && DrawSoilTexture_Chk.IsChecked.HasValue)
        {
            DrawSoilTexture_Chk.IsChecked = false;
            DrawSoilTexture_Chk.IsEnabled = false;
        }
    }

    private void SelectAll_Click(object sender, RoutedEventArgs e)
    {
        // This records whether at least one checkbox qualified, and it gates the envelope grid
        // below.
        bool anyChecked = false;
        if (TabControl.SelectedItem is TabItem tabItem && tabItem.HasContent)
        {
            var visualChildCollection = GetVisualChildCollection<CheckBox>(tabItem.Content);
            if (visualChildCollection != null)
            {
                foreach (var item in visualChildCollection)
                {
                    // Checkboxes with no Content are skipped, which includes the content-less
                    // template cells built in the AutoGeneratingColumn handlers; grid rows are
                    // selected through the view model instead. A checkbox with Visibility.Hidden
                    // still qualifies, because only Collapsed is excluded.
                    if (item.Content != null && item.IsEnabled && item.Visibility != Visibility.Collapsed)
                    {
                        anyChecked = true;
                        item.IsChecked = true;
                    }
                }
            }
            // The grid is selected only if some checkbox qualified. For example, on an envelope
            // tab whose checkboxes are all disabled, the grid is left as it was.
            if (tabItem.Name.Equals("TabEnvelope") & anyChecked)
            {
                (DataContext as ReportWizardViewModel).SelectAllEnvelopeSelectionGrid();
            }
        }
    }

    private void DeselectAll_Click(object sender, RoutedEventArgs e)
    {
        if (TabControl.SelectedItem is not TabItem tabItem || !tabItem.HasContent) return;

        var visualChildCollection = GetVisualChildCollection<CheckBox>(tabItem.Content);
        if (visualChildCollection != null)
        {
            foreach (var item in visualChildCollection)
            {
                // Unlike select-all, enabled state and visibility are ignored here, so disabled
                // and collapsed checkboxes are cleared too.
                if (item.Content != null)
                {
                    item.IsChecked = false;
                }
            }
        }
        // The envelope grid is deselected unconditionally, with no at-least-one check.
        if (tabItem.Name.Equals("TabEnvelope"))
        {
            (DataContext as ReportWizardViewModel).DeSelectAllEnvelopeSelectionGrid();
        }
    }

    /// <summary>
    /// This always returns a new list, which is empty when nothing matches.
    /// </summary>
    public System.Collections.Generic.List<T> GetVisualChildCollection<T>(object parent) where T : Visual
    {
        var visualCollection = new System.Collections.Generic.List<T>();
        GetVisualChildCollection(parent as DependencyObject, visualCollection);
        return visualCollection;
    }

    /// <summary>
    /// This is a depth-first search of the visual tree. It does not descend into a match, so a T
    /// nested inside another T is not collected.
    /// </summary>
    private void GetVisualChildCollection<T>(DependencyObject parent, System.Collections.Generic.List<T> visualCollection) where T : Visual
    {
        int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childrenCount; i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);
            if (child is T visual)
            {
                visualCollection.Add(visual);
            }
            else if (child != null)
            {
                GetVisualChildCollection(child, visualCollection);
            }
        }
    }

    /// <summary>
    /// An editable checkbox column is swapped for a template column whose checkbox writes to the
    /// row on every click (PropertyChanged). A DataGridCheckBoxColumn would need the cell to enter
    /// edit mode first. Read-only checkbox columns keep their default rendering.
    /// </summary>
    private void EnvelopeSelectionGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
        if (e.Column is DataGridCheckBoxColumn column && !column.IsReadOnly)
        {
            FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(CheckBox));
            frameworkElementFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            frameworkElementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            frameworkElementFactory.SetBinding(ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding(e.PropertyName)
            {
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

            e.Column = new DataGridTemplateColumn
            {
                Header = column.Header,
                CellTemplate = new DataTemplate
                {
                    VisualTree = frameworkElementFactory
                },
                SortMemberPath = column.SortMemberPath
            };
        }

        // The Id field stays in the row data for lookups but is not shown.
        if (e.Column.Header.ToString() == "Id")
        {
            e.Column.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Only the first added cell is examined. DisplayIndex follows the on-screen column order. The
    /// key is taken from field 1 of the underlying DataRow, which is fixed table order and
    /// unaffected by column reordering.
    /// </summary>
    private void EnvelopeSelectionGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
        var addedCells = e.AddedCells;
        if (addedCells.Count > 0)
        {
            var dataGridCell = addedCells[0];
            if (dataGridCell.Column.DisplayIndex == 0)
            {
                DataRow dataRow = ((DataRowView)dataGridCell.Item).Row;
                (DataContext as ReportWizardViewModel).SelectOrDeselectRowItems(dataRow.ItemArray[1].ToString());
            }
        }
    }

    /// <summary>
    /// This applies the same column rebuilding and Id hiding as the envelope grid.
    /// </summary>
    private void VspSelectionGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
        if (e.Column is DataGridCheckBoxColumn column && !column.IsReadOnly)
        {
            FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(CheckBox));
            frameworkElementFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            frameworkElementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            frameworkElementFactory.SetBinding(ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding(e.PropertyName)
            {
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

            e.Column = new DataGridTemplateColumn
            {
                Header = column.Header,
                CellTemplate = new DataTemplate
                {
                    VisualTree = frameworkElementFactory
                },
                SortMemberPath = column.SortMemberPath
            };
        }

        if (e.Column.Header.ToString() == "Id")
        {
            e.Column.Visibility = Visibility.Collapsed;
        }
    }

    private void VspSelectionGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
        var addedCells = e.AddedCells;
        if (addedCells.Count > 0)
        {
            var dataGridCell = addedCells[0];
            if (dataGridCell.Column.DisplayIndex == 0)
            {
                // As in the envelope grid, a selection in display column 0 toggles the row; this
                // table has no Id, so the row is found by its design assumption name.
                DataRow dataRow = ((DataRowView)dataGridCell.Item).Row;
                (DataContext as ReportWizardViewModel).SelectOrDeselectRowItems(dataRow.ItemArray[0].ToString());
            }
        }
    }

    /// <summary>
    /// This runs on Loaded, once the grid is part of the window, and hands the view model the
    /// control itself rather than bound data.
    /// </summary>
    private void VspSelectionGrid_Loaded(object sender, RoutedEventArgs e)
    {
        (DataContext as ReportWizardViewModel).VspDisableCells(VspSelectionGrid);
    }
}
