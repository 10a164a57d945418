/*
 * Property window for an annular ring, backed by an AnnularRingPropertyViewModel from the XAML
 * that receives the window and the ring at construction. Besides single-click cell selection in a
 * data grid, a section list refresh and a verification checkbox, it empties the view model's
 * RelationListCanvas whenever the user clicks, captures the mouse or moves focus elsewhere in the
 * window. Those three handlers share one rule: clear every child of the canvas, but only when the
 * canvas exists and has children.
 */
using log4net;
using ParatiePlus.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per AnnularRingPropertyView.xaml
    /// </summary>
    public partial class AnnularRingPropertyView : System.Windows.Window
    {
        public AnnularRingPropertyView(ParatiePlusModel.Model.ModelObject.AnnularRing annularRing)
        {
            this.InitializeComponent();
            (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).View = this;
            (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).Init(annularRing);
        }

        /// <summary>
        /// Must be attached to DataGridCell events, since sender is cast to one. Outside edit mode
        /// a click first focuses and then selects the cell; a cell already in edit mode is left
        /// untouched.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGridCell cell = sender as System.Windows.Controls.DataGridCell;

            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (!cell.IsSelected)
                    cell.IsSelected = true;
            }
        }
        /// <summary>
        /// Refreshes the SectionsSource held by the sectionsSource resource, then rebinds the
        /// Sections list to the AnnularRingSections of a newly created SectionsSource instance.
        /// </summary>
        public void UpdateSections()
        {
            (((this.FindResource("sectionsSource") as System.Windows.Data.ObjectDataProvider).ObjectInstance) as ParatiePlus.Util.SectionsSource).RefreshData();
            Sections.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty,
            new System.Windows.Data.Binding()
            {
                Source = new SectionsSource().AnnularRingSections
            });
        }

        #region Utility mouse
        private void View_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Canvas relationListCanvas = (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).RelationListCanvas;
            if (relationListCanvas is not null && relationListCanvas.Children.Count > 0)
            {
                relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
            }
        }

        private void View_GotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // GetPosition(null) gives the mouse position relative to the window, the same element
            // the hit test starts from.
            HitTestResult r = VisualTreeHelper.HitTest(this, e.GetPosition(null));

            if (r is not null)
            {
                // A hit on a Border, TextBlock, Image or scroll chrome keeps the canvas content;
                // any other hit element clears it.
                if (!(r.VisualHit is Border) && !(r.VisualHit is TextBlock) && !(r.VisualHit is System.Windows.Controls.Image) && !(r.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome))
                {
                    Canvas relationListCanvas = (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).RelationListCanvas;
                    if (relationListCanvas is not null && relationListCanvas.Children.Count > 0)
                    {
                        relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                    }
                }
            }
        }

        private void View_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus arriving on a ListBoxItem keeps the canvas content; focus on anything else
            // clears it.
            if (!(e.OriginalSource is ListBoxItem))
            {
                Canvas relationListCanvas = (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).RelationListCanvas;
                if (relationListCanvas is not null && relationListCanvas.Children.Count > 0)
                {
                    relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                }
            }
        }
        #endregion

        /// <summary>
        /// IsChecked.Value needs a checked or unchecked state; an indeterminate (null) state would
        /// throw InvalidOperationException.
        /// </summary>
        private void CheckBoxConsiderVerification_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnnularRingPropertyViewModel).AnnularRingTO.Verification = this.chkConsiderVerification.IsChecked.Value;
        }
    }
}
