/*
 * Code-behind for a window that edits a slab's properties. It passes the slab to its view model.
 * It then sets the visibility of four named columns in the stage-dependent grid through
 * CheckVersionConverter. It rebinds the section list on request, and it lets one click both focus
 * and select a grid cell.
 */
using log4net;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;
using ParatiePlus.UI.Converter;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SlabPropertyView.xaml
    /// </summary>
    public partial class SlabPropertyView : Window
    {
        #region Constructors
        public SlabPropertyView(Slab slab)
        {
            InitializeComponent();
            ((SlabPropertyViewModel)DataContext).View = this;
            ((SlabPropertyViewModel)DataContext).Init(slab);

            // Headers of the stage-dependent columns whose visibility is decided by the converter;
            // they must match the XAML column headers exactly.
            string[] StageDependentSlabSectionColumns = { "X1/L", "X2/L", "q1", "q2" };

            object value = new object();
            CheckVersionConverter cvc = new CheckVersionConverter();

            // Passed as the converter parameter for every column below.
            value = 20;
            // Each header is compared with each grid column; a header with no matching column is
            // skipped, and a column with another header keeps its XAML visibility.
            for (int i = 0; i < StageDependentSlabSectionColumns.Length; i++)
            {
                for (int j = 0; j < StageDependentDataGrid.Columns.Count; j++)
                {
                    // CompareTo returns 0 only on an exact, case-sensitive match; the column
                    // itself is passed as the converted value and its type as the target type.
                    if (StageDependentSlabSectionColumns[i].CompareTo((string)StageDependentDataGrid.Columns[j].Header) == 0)
                    { StageDependentDataGrid.Columns[j].Visibility = (Visibility)cvc.Convert(StageDependentDataGrid.Columns[j], StageDependentDataGrid.Columns[j].GetType(), value, CultureInfo.CurrentCulture); }
                }

            }
        }
        #endregion

       

        #region Events
        /// <summary>
        /// Refreshes the SectionsSource held by the sectionsSource resource. It then binds the
        /// Sections control to the SlabSections of a separately constructed SectionsSource.
        /// </summary>
        public void UpdateSections()
        {
            ((FindResource("sectionsSource") as System.Windows.Data.ObjectDataProvider).ObjectInstance as ParatiePlus.Util.SectionsSource).RefreshData();
            Sections.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding() { Source = new ParatiePlus.Util.SectionsSource().SlabSections });
        }
        #endregion

        /// <summary>
        /// Runs before the grid handles the click; a cell not being edited is focused and selected
        /// at once.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (!cell.IsSelected)
                {
                    cell.IsSelected = true;
                }
            }
        }

    }
}
