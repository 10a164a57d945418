/*
 * Code-behind for a window listing the critical slip surfaces found by a slope stability analysis.
 * Construction links the view model to the window, and the overload then passes the results list
 * to Init. The Copy button copies the whole circular-surface table, headers included, to the
 * clipboard. The Show button, a double-click and a mouse-down on the table each pass the table's
 * selected index to the view model's ShowSelected. Every button and table handler acts only while
 * the circular-surface table is visible. Destroy clears the view model's back-reference and the
 * DataContext.
 */
using log4net;
using OxyPlot.Wpf;
using ParatiePlus.UI.ViewModel;
using System.CodeDom;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using QuaveVia;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityCriticalSurfacesSummaryView.xaml
    /// </summary>
    public partial class SlopeStabilityCriticalSurfacesSummaryView : Window
    {
        #region Constructors
        /// <summary>
        /// Sets View right after the XAML creates the view model; the results overload chains here
        /// so the link exists before Init.
        /// </summary>
        public SlopeStabilityCriticalSurfacesSummaryView()
        {
            // Creates a new instance of SlopeStabilityCriticalSurfacesSummaryView
            InitializeComponent();
            (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).View = this;
        }

        /// <summary>
        /// Calls this() first, so Init always runs on a view model that already knows its window.
        /// </summary>
        public SlopeStabilityCriticalSurfacesSummaryView(List<SlopeStabilityResults> result) : this()
        { (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).Init(result); }
        #endregion

        #region Public methods
        public void Destroy()
        {
            (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).View = null;
            DataContext = null;
        }
        #endregion

        #region Event handlers
        #region Buttons on the bottom
        /// <summary>
        /// Copy works on the current selection, so every cell is selected and headers are enabled
        /// first; cells are unselected afterwards, so the user's earlier selection is not kept.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            if (SummaryTableCircularCriticalSurface.Visibility == System.Windows.Visibility.Visible)
            {
                SummaryTableCircularCriticalSurface.SelectAllCells();
                SummaryTableCircularCriticalSurface.ClipboardCopyMode = System.Windows.Controls.DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, SummaryTableCircularCriticalSurface);
                SummaryTableCircularCriticalSurface.UnselectAllCells();
            }

        }

        private void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            if (SummaryTableCircularCriticalSurface.Visibility == System.Windows.Visibility.Visible)
            {
                // SelectedIndex is -1 when no row is selected, and that value is still passed to
                // ShowSelected.
                int element = SummaryTableCircularCriticalSurface.SelectedIndex;
                (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).ShowSelected(element);
            }
        }

        #endregion
        #region Datagrid summary data of critical Surfaces
        /// <summary>
        /// Same action as the Show button: the row under the double-click is shown.
        /// </summary>
        private void SummaryTableGenericSurface_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SummaryTableCircularCriticalSurface.Visibility == System.Windows.Visibility.Visible)
            {
                int element = SummaryTableCircularCriticalSurface.SelectedIndex;
                (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).ShowSelected(element);
            }
        }


        /// <summary>
        /// Fires on mouse-down, before any selection change from that click, so the index passed
        /// may still be the earlier row.
        /// </summary>
        private void SummaryTableGenericSurface_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SummaryTableCircularCriticalSurface.Visibility == System.Windows.Visibility.Visible)
            {
                int element = SummaryTableCircularCriticalSurface.SelectedIndex;
                (DataContext as SlopeStabilityCriticalSurfacesSummaryViewModel).ShowSelected(element);
            }
        }
        #endregion
        #endregion

    }
}
