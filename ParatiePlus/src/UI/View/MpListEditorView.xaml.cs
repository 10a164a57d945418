/*
 * Lets the user edit a list of moment values in a grid next to a plot, keeping the plot and the
 * list in step through the view model that the XAML assigns as DataContext. Grid edits, focus loss
 * and cell moves each ask the view model to redraw. Delete removes the selected rows from the view
 * model's list, and Ctrl+C over the plot copies the graph. Before each cell edit, the cell's
 * validation rule is told which rows, row and property it is checking.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.Validation;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for MpListEditorView.xaml
    /// </summary>
    public partial class MpListEditorView : Window
    {
        public MpListEditorView()
        {
            // The XAML creates the DataContext during InitializeComponent, so the cast to
            // MpListEditorViewModel only works after this call.
            InitializeComponent();
            ((MpListEditorViewModel)DataContext).View = this;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Key == Key.C)
                {
                    // The mouse position is taken relative to the plot and tested against a
                    // rectangle of the plot's own size. For example, on a 400×300 plot a point at
                    // (50, -10) lies outside it, so nothing is copied and no message appears.
                    Point position = Mouse.GetPosition(PlotViewMp);
                    Rect rectview = new Rect()
                    {
                        Location = new Point(0, 0),
                        Height = PlotViewMp.ActualHeight,
                        Width = PlotViewMp.ActualWidth
                    };
                    if (rectview.Contains(position))
                    {
                        ((MpListEditorViewModel)DataContext).ExecuteCopyMpGraphCommand();
                        MessageBox.Show("Copied into clipboard", "Clipboard", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Chaining to this() means the view model already exists and holds the window before Init
        /// receives the wall element and list.
        /// </summary>
        public MpListEditorView(WallElementTO wallElementTO, ObservableCollection<MpData<PhysicalMomentPerUnit>> mpList) : this()
        {
            ((MpListEditorViewModel)DataContext).Init(wallElementTO, mpList);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult lets a caller using ShowDialog tell OK apart from Cancel.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ((MpListEditorViewModel)DataContext).UpdatePlot();
        }

        private void MpListDataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            ((MpListEditorViewModel)DataContext).UpdatePlot();
        }

        private void MpListDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            ((MpListEditorViewModel)DataContext).UpdatePlot();
        }

        private void MpListDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Delete is handled here, and every other key passes through untouched.
            if (e.Key != Key.Delete)
                return;

            // Delete inside a cell being edited belongs to the text, not the rows.
            if (e.OriginalSource is TextBox)
                return;

            if (DataContext is not MpListEditorViewModel vm)
                return;

            IList targetList = vm.MpList;

            if (targetList == null)
                return;

            // The selection is copied first, because removing rows from the bound list changes
            // SelectedItems while it would be enumerated.
            var selected = MpListDataGrid.SelectedItems.Cast<object>().ToList();
            if (selected.Count == 0)
                return;

            foreach (var item in selected)
            {
                // Selected items that are not in MpList are skipped instead of being removed.
                if (targetList.Contains(item))
                    targetList.Remove(item);
            }

            // The event is marked handled only after a real removal, which keeps the grid from
            // processing the same Delete as well.
            e.Handled = true;
        }

        private void MpListDataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            try
            {
                // Only bound columns whose binding carries a QuotaValidationRule are prepared. Any
                // other column leaves its rule context unchanged.
                if (e.Column is DataGridBoundColumn column && column.Binding is Binding binding)
                {
                    var rule = binding.ValidationRules.OfType<QuotaValidationRule>().FirstOrDefault();
                    if (rule == null) return;

                    // The rule receives the grid's rows, the row being edited and the bound
                    // property path, and keeps them until the next edit overwrites them.
                    rule.ItemsSource = MpListDataGrid.ItemsSource as IList;
                    rule.CurrentItem = e.Row.Item;
                    rule.MemberPath = binding.Path?.Path;

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
