/*
 * Code-behind for the stratigraphy property window, which edits a Stratigraphy and SoilLayer
 * through StratigraphyPropertyViewModel. Most handlers hand work to the view model: pasting
 * points, rearranging layers after a grid edit, and validating either points or horizontal
 * elevations depending on the layering type. A switch to horizontal layers is refused with a
 * message when the view model does not allow it. Two child dialogs are opened modally from here.
 */
using System;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Input;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for StratigraphyPropertyView.xaml
    /// </summary>
    public partial class StratigraphyPropertyView : Window
    {
        public StratigraphyPropertyView(Stratigraphy stratigraphy, SoilLayer soilLayer)
        {
            InitializeComponent();
            ((StratigraphyPropertyViewModel)DataContext).SetView(this, stratigraphy, soilLayer);           
        }

        /// <summary>
        /// Pushes the text into the bound source on every change instead of waiting for the
        /// binding's normal trigger; the TextBox needs a binding on Text, or binding is null.
        /// </summary>
        private void textBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
            binding.UpdateSource();

        }

        private void PointGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+V pastes the clipboard point list, and Ctrl+Shift+V also passes because only
            // the Control flag is tested.
            if (e.Key == Key.V && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                ((StratigraphyPropertyViewModel)DataContext).PastePointListFromClipboard();
        }


        #region Command Handlers

        /// <summary>
        /// Opens the layer-modification dialog modally on the view model's current SoilLayerTO.
        /// </summary>
        private void ModifySLSDD_Click(object sender, RoutedEventArgs e)
        {
            ModifySoilLayerPropertyView mpv = new ModifySoilLayerPropertyView(((StratigraphyPropertyViewModel)DataContext).SoilLayerTO);
            mpv.ShowDialog();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // After the modal dialog closes, SetView reattaches this window to the view model with
            // null stratigraphy and layer.
            SoilLayerStageDependentDataView ssv = new SoilLayerStageDependentDataView(((StratigraphyPropertyViewModel)DataContext).SoilLayerTO, null);
            ssv.ShowDialog();
            ((StratigraphyPropertyViewModel)DataContext).SetView(this, null, null);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            StratigraphyPropertyViewModel svm = (StratigraphyPropertyViewModel)DataContext;
            // Only checking the horizontal radio triggers the permission test; a refusal shows the
            // message and returns before any validation.
            if (sender == HorizontalRadio)
            {
                if ((bool)HorizontalRadio.IsChecked)
                {
                    if (!((StratigraphyPropertyViewModel)DataContext).CheckIfCanChangeToHorizontalLayer())
                    {
                        MessageBox.Show(StratigraphyPropertyRes.LayerTypeChangeNotAllowed_RemoveLens);
                        e.Handled = true;
                        return;
                    }
                }
            }
            if (svm != null && svm.StratigraphyTO != null)
            {
                // Exactly one check runs: the point check for complex layering or the elevation
                // check for horizontal layering.
                if (!svm.StratigraphyTO.HorizontalLayers)
                {
                    svm.CheckPointsForComplexStratigraphy();
                    return;
                }
                svm.CheckHorizontalElevationForHorizontalStratigraphy();
            }
        }

        private void dataHor_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only a committed edit of a bound column whose path contains "HorizontalElevation" is
            // parsed here; every other edit ending goes straight to RearrangeSoilLayers.
            if (e.EditAction == DataGridEditAction.Commit && e.Column is DataGridBoundColumn && ((System.Windows.Data.Binding)((DataGridBoundColumn)e.Column).Binding).Path.Path.Contains("HorizontalElevation"))
            {
                if ((sender as DataGrid).Items.IndexOf(e.Row.Item) != -1 && (sender as DataGrid).Items[(sender as DataGrid).Items.IndexOf(e.Row.Item)] is SoilLayerTO)
                {
                    SoilLayerTO row = (sender as DataGrid).Items[(sender as DataGrid).Items.IndexOf(e.Row.Item)] as SoilLayerTO;
                    
                    var el = e.EditingElement as TextBox;
                    var s = el.Text;
                    double elevation = 0;
                    try { elevation = Convert.ToDouble(s); }
                    catch { return; }
                    row.HorizontalElevation = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(elevation);
                    
                }
                
            }
            ((StratigraphyPropertyViewModel)DataContext).RearrangeSoilLayers();
        }

        /// <summary>
        /// Uses the same logic as RadioButton_Checked, but a refusal also re-checks ComplexRadio so
        /// the selection matches the allowed type, and success ends with a forced stratigraphy
        /// update.
        /// </summary>
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            StratigraphyPropertyViewModel svm = DataContext as StratigraphyPropertyViewModel;
            if (sender == HorizontalRadio)
            {
                if ((bool)HorizontalRadio.IsChecked)
                {
                    if (!((StratigraphyPropertyViewModel)DataContext).CheckIfCanChangeToHorizontalLayer())
                    {
                        ComplexRadio.IsChecked = true;
                        MessageBox.Show(StratigraphyPropertyRes.LayerTypeChangeNotAllowed_RemoveLens);
                        e.Handled = true;
                        return;
                    }
                }
            }
            if (svm != null && svm.StratigraphyTO != null)
            {
                if (!svm.StratigraphyTO.HorizontalLayers)
                {
                    svm.CheckPointsForComplexStratigraphy();
                }
                else
                {
                    svm.CheckHorizontalElevationForHorizontalStratigraphy();
                }

                svm.ForceRaiseStratigraphyUpdate();
            }
        }

        /// <summary>
        /// If the view model reports validation errors for PointGrid, the grid's ItemsSource is
        /// detached; the close itself is not cancelled.
        /// </summary>
        private void StatigraphyPropertyViewElementName_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (((StratigraphyPropertyViewModel)DataContext).HasValidationErrors(PointGrid))
            {
                PointGrid.ItemsSource = null;
            }
        }

        #endregion

    }
}
