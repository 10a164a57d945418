/*
 * Code-behind for a window that edits one slip restraint. The constructor gives the view model a
 * back-reference to the window, and then the restraint. A preview mouse handler makes a single
 * left click focus and select any grid cell that is not in edit mode.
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
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SlipRestraintPropertyView.xaml
    /// </summary>
    public partial class SlipRestraintPropertyView : Window
    {
        #region Constructors
        /// <summary>
        /// View is set before Init, so the view model already holds the window while it loads the
        /// restraint.
        /// </summary>
        public SlipRestraintPropertyView(SlipRestraint slipRestraint)
        {
            InitializeComponent();
            ((SlipRestraintPropertyViewModel)DataContext).View = this;
            ((SlipRestraintPropertyViewModel)DataContext).Init(slipRestraint);
        }
        #endregion
        #region Events

        #endregion

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // Cells being edited are left alone so the click reaches the editor; otherwise focus
            // and selection are forced only where missing.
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
