/*
 * Code-behind for a waler property window whose DataContext is a WalerPropertyViewModel. Checkbox
 * and radio states are pushed into the view model's WalerTO. After those changes the view model is
 * asked to recompute angles and alfas, and the section list can be rebound on demand. Several
 * mouse and focus handlers share one job: emptying the view model's RelationListCanvas when the
 * user interacts elsewhere in the window. Every handler reads the view model from DataContext when
 * the event fires.
 */
using ActiproSoftware.Windows.Controls.Primitives;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for WalerPropertyView.xaml
    /// </summary>
    public partial class WalerPropertyView : Window
    {

        //**********************************************
        // 0. Costruttori
        //**********************************************
        public WalerPropertyView()
        {
            InitializeComponent();
        }

        //**********************************************
        // 1. Gestione eventi
        //**********************************************

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A cell not in edit mode gets keyboard focus and selection in the preview phase,
            // before the grid handles the click. A cell already editing is left untouched, so the
            // click reaches its editor.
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

        public void UpdateSections()
        {
            // Refreshes the SectionsSource instance held by the "sectionsSource"
            // ObjectDataProvider resource. It then replaces the Sections combo's ItemsSource with
            // the WalerSections list of a newly constructed SectionsSource.
            var sectionSource = (FindResource("sectionsSource") as System.Windows.Data.ObjectDataProvider).ObjectInstance as SectionsSource;
            sectionSource.RefreshData();
            Sections.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding
            { Source = new SectionsSource().WalerSections });
        }

        private void View_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press in the window removes every child of the relation canvas; a null or
            // already empty canvas is skipped.
            var relationListCanvas = (this.DataContext as WalerPropertyViewModel).RelationListCanvas;
            if (relationListCanvas != null)
            {
                if (relationListCanvas.Children.Count > 0)
                {
                    relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                }
            }
        }

        private void View_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(null);
            // Hit tests at the capture point, taken relative to the window. A hit on a Border,
            // TextBlock, Image or ScrollChrome keeps the canvas content, while a hit on any other
            // visual clears it.
            var result = VisualTreeHelper.HitTest(this, point);
            if (result != null)
            {
                if (!(result.VisualHit is Border) && !(result.VisualHit is TextBlock) && !(result.VisualHit is System.Windows.Controls.Image) && !(result.VisualHit is ScrollChrome))
                {
                    var relationListCanvas = (this.DataContext as WalerPropertyViewModel).RelationListCanvas;
                    if (relationListCanvas != null)
                    {
                        if (relationListCanvas.Children.Count > 0)
                        {
                            relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                        }
                    }
                }
            }
        }

        private void View_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus landing on a ListBoxItem keeps the canvas content; focus moving to any other
            // element clears it.
            if (!(e.OriginalSource is ListBoxItem))
            {
                var relationListCanvas = (this.DataContext as WalerPropertyViewModel).RelationListCanvas;
                if (relationListCanvas != null)
                {
                    if (relationListCanvas.Children.Count > 0)
                    {
                        relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                    }
                }
            }

        }

        /// <summary>
        /// Copies the checkbox state into WalerTO.ParatieAnalysis on each click; the Verification
        /// handler below does the same for WalerTO.Verification.
        /// </summary>
        private void CheckBoxConsiderParatieAnalysis_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WalerPropertyViewModel).WalerTO.ParatieAnalysis = (bool)chkConsiderParatieAnalysis.IsChecked;
        }

        private void CheckBoxConsiderVerification_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WalerPropertyViewModel).WalerTO.Verification = (bool)chkConsiderVerification.IsChecked;
        }
        
        /// <summary>
        /// OrientationInherited is stored as the inverse of the horizontal radio, so checking this
        /// radio sets the flag to false. The flag is written before ChangeAngle, so the
        /// recomputation runs with the new value.
        /// </summary>
        private void HorizontalOrientationRadio_Checked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WalerPropertyViewModel).WalerTO.OrientationInherited = !(bool)HorizontalOrientationRadio.IsChecked;
            (this.DataContext as WalerPropertyViewModel).ChangeAngle();
        }

        /// <summary>
        /// Mirrors the horizontal handler: the inherited radio's state is stored directly as
        /// OrientationInherited, then ChangeAngle is called.
        /// </summary>
        private void OrientationInheritedRadio_Checked(object sender, RoutedEventArgs e) 
        {
            (this.DataContext as WalerPropertyViewModel).WalerTO.OrientationInherited = (bool)OrientationInheritedRadio.IsChecked;
            (this.DataContext as WalerPropertyViewModel).ChangeAngle();
        }

        /// <summary>
        /// Any change in the calculation assumption selection makes the view model recompute its
        /// alfas, whatever item was chosen.
        /// </summary>
        private void CalculationAssumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as WalerPropertyViewModel).ChangeAlfas();
        }
    }
}
