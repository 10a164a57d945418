/*
 * Code-behind for a WPF window that edits a soil's properties: it hands the window and the soil to
 * SoilPropertyViewModel and then forwards UI events to it. The handlers recompute the effective
 * unit weight from saturated weight and water weight, empty the view model's RelationListCanvas on
 * clicks and focus changes, switch the clay and granular tabs, gate the accept action on a set of
 * check boxes, and drive the Doix group box and the alpha/qskin calculations. All state lives in
 * the view model, which every handler reaches by casting DataContext.
 */
using ParatiePlusLocalization;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SoilPropertyView.xaml
    /// </summary>
    public partial class SoilPropertyView : Window
    {

        /// <summary>
        /// The cast expects InitializeComponent to have left a SoilPropertyViewModel in
        /// DataContext; otherwise the next line throws. View is assigned before Init runs, so the
        /// view model already holds this window during Init.
        /// </summary>
        public SoilPropertyView(ParatiePlusModel.Model.ModelObject.Soil soil, bool isdbrecord = false, bool usedbywizards = false)
        {
            InitializeComponent();
            ((ViewModel.SoilPropertyViewModel)this.DataContext).View = this;
            ((ViewModel.SoilPropertyViewModel)this.DataContext).Init(soil, isdbrecord, usedbywizards);

        }

        /// <summary>
        /// Any edit in an EfgTextBox that has a value sets UnitWeightGammaFirst to GammaSat minus
        /// the water unit weight, e.g. 20 minus 10 gives 10.
        /// </summary>
        private void EfgTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // An empty or valueless box skips the recalculation and leaves the previous
            // UnitWeightGammaFirst in place.
            if ((sender as Component.View.EfgTextBox).PhysicalBase != null)
            {
                if ((sender as Component.View.EfgTextBox).PhysicalBase.Value.HasValue)
                {
                    var SoilTO = ((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO;
                    // The water unit weight is read again from the main model service on every
                    // change rather than cached.
                    ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight GammaW = Util.ServiceLocator.MainModelService.GetGammaWater();
                    if (SoilTO != null)
                    {
                        if (SoilTO != null)
                        {
                            if (SoilTO.UnitWeightGammaSat != null)
                            {
                                if (SoilTO.UnitWeightGammaSat.Value.HasValue)
                                {
                                    if (GammaW != null)
                                    {
                                        // If the soil, its saturated weight or the water weight is
                                        // missing at any level, UnitWeightGammaFirst stays
                                        // unchanged.
                                        if (GammaW.Value.HasValue)
                                        {
                                            ((ViewModel.SoilPropertyViewModel)this.DataContext).UnitWeightGammaFirst = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(SoilTO.UnitWeightGammaSat.Value.Value - GammaW.Value.Value);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// A mouse press anywhere in the window removes every element from the relation canvas;
        /// RemoveRange from 0 over Count empties it in one call.
        /// </summary>
        private void SPV_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var canvasToClear = ((ViewModel.SoilPropertyViewModel)this.DataContext).RelationListCanvas;
            if (canvasToClear != null && canvasToClear.Children.Count > 0)
            {
                canvasToClear.Children.RemoveRange(0, canvasToClear.Children.Count);
            }
        }

        private void SPV_GotMouseCapture(object sender, MouseEventArgs e)
        {
            Point lPosizioneMouse = e.GetPosition(null);
            // The hit test runs on the window at the pointer position, so the canvas is cleared
            // only when the element under the pointer is not one of the four excluded visual
            // types.
            var result = VisualTreeHelper.HitTest(this, lPosizioneMouse);
            if (result != null)
            {
                if (!(result.VisualHit is Border) && !(result.VisualHit is TextBlock) && !(result.VisualHit is Image)
                    && !(result.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome))
                {
                    var canvasToClear = ((ViewModel.SoilPropertyViewModel)this.DataContext).RelationListCanvas;
                    if (canvasToClear != null && canvasToClear.Children.Count > 0)
                    {
                        canvasToClear.Children.RemoveRange(0, canvasToClear.Children.Count);
                    }
                }
            }
        }

        private void SPV_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus arriving at a ListBoxItem keeps the canvas; focus moving to any other element
            // clears it.
            if (!(e.OriginalSource is ListBoxItem))
            {
                var canvasToClear = ((ViewModel.SoilPropertyViewModel)this.DataContext).RelationListCanvas;
                if (canvasToClear != null && canvasToClear.Children.Count > 0)
                {
                    canvasToClear.Children.RemoveRange(0, canvasToClear.Children.Count);
                }
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var soil = ((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The choice reads the view model's Behaviour, not the sender, and enables exactly one
            // tab: CLAY enables the clay tab, and every other value enables the granular tab.
            if (((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO.Behaviour == ParatiePlusModel.Model.SoilBehaviourEnum.CLAY)
            {
                ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledTabClay = true;
                ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledTabGranular = false;
            }
            else
            {
                ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledTabClay = false;
                ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledTabGranular = true;
            }
        }
        /// <summary>
        /// Clicking the summary tab and changing the analysis engine both rebuild the summary
        /// through the same view model call.
        /// </summary>
        private void tabSummary_Clicked(object sender, MouseButtonEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteUpdateSummary();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (ClayDrainedRadio.IsChecked.HasValue)
            {
                if(ClayDrainedRadio.IsChecked.Value)
                {
                   // Selecting drained clay while the analysis allows only the total stress path
                   // shows a warning, but the selection is kept and the dialog result is not used.
                   if( ((ViewModel.SoilPropertyViewModel)this.DataContext).AnalysisPropertySettings.TotalStressPathOnly)
                    {
                        string title = SoilPropertyRes.ClayBehavior_TSPWarningCaption;
                        MessageBoxResult result = MessageBox.Show(SoilPropertyRes.ClayBehavior_TSPWarningMessageCurrentDS, title, MessageBoxButton.OK, MessageBoxImage.Warning);

                    }
                }
            }
        }

        private void AnalyisEngineSummaryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteUpdateSummary();
        }

        /// <summary>
        /// Checking any check box wired here enables the accept action.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledAcceptValue = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Accept stays enabled while at least one of these nine boxes is checked; an unset
            // IsChecked counts as unchecked. Example: unchecking ChkEvc while ChkEur is still
            // checked leaves it enabled.
            if ((ChkDryWgt.IsChecked.HasValue && ChkDryWgt.IsChecked.Value)
                || (ChkSatWgt.IsChecked.HasValue && ChkSatWgt.IsChecked.Value)
                || (ChkAvgPerm.IsChecked.HasValue && ChkAvgPerm.IsChecked.Value)
                || (ChkFifirst.IsChecked.HasValue && ChkFifirst.IsChecked.Value)
                || (ChkFicvClays.IsChecked.HasValue && ChkFicvClays.IsChecked.Value)
                || (ChkFipeakClays.IsChecked.HasValue && ChkFipeakClays.IsChecked.Value)
                || (ChkEvc.IsChecked.HasValue && ChkEvc.IsChecked.Value)
                || (ChkEur.IsChecked.HasValue && ChkEur.IsChecked.Value)
                || (ChkSuClays.IsChecked.HasValue && ChkSuClays.IsChecked.Value)
                )
            {
            }
            else
            {
                ((ViewModel.SoilPropertyViewModel)this.DataContext).IsEnabledAcceptValue = false;
            }


        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox.SelectedItem != null)
            {
                // A selection is accepted only when Est_Pl exists and is non-zero; otherwise a
                // warning is shown and the selection is cleared. Clearing it raises this handler
                // again, which takes the else branch.
                if (((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO.Est_Pl == null || ((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO.Est_Pl.Value == null || ((ViewModel.SoilPropertyViewModel)this.DataContext).SoilTO.Est_Pl.Value == 0)
                {
                    MessageBox.Show(SoilPropertyRes.Warning_PIUnspecified, "Warning", MessageBoxButton.OK);
                    comboBox.SelectedItem = null;
                    DoixGroupBox.Visibility = Visibility.Hidden;
                    return;
                }
                ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteCalculateAlphaQskinCommand();
                // If the box was hidden, it is shown and the method returns without calling
                // ExecuteFillDoixGroupBoxCommand; only a box that is already visible is filled
                // here.
                if (DoixGroupBox.Visibility != Visibility.Visible)
                {
                    DoixGroupBox.Visibility = Visibility.Visible;
                    return;
                }

                ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteFillDoixGroupBoxCommand();
            }
            else
            {
                DoixGroupBox.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Each of the four alpha and qskin text boxes clears the Doix selection when it receives
        /// keyboard focus.
        /// </summary>
        private void alfaIGU_Txt_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Doix.SelectedItem = null;
        }

        private void qskinIGU_Txt_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Doix.SelectedItem = null;
        }

        private void alfaIRS_Txt_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Doix.SelectedItem = null;
        }

        private void qskinIRS_Txt_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Doix.SelectedItem = null;
        }

        /// <summary>
        /// A change to the plasticity text recomputes alpha and qskin and then refills the group
        /// box. Unlike the combo box handler, this runs without checking Est_Pl or visibility.
        /// </summary>
        private void PlText_TextChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteCalculateAlphaQskinCommand();
            ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteFillDoixGroupBoxCommand();
        }

        private void DMTABC_TextChanged(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Editing the P0, P1 or P2 inputs recomputes the DMT intermediate values in the view
        /// model.
        /// </summary>
        private void DMTP0P1P2_TextChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).DMT_calcintermediate();
        }

        private void DoixGroupBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The test reads the window's own Visibility, so a refill happens on each visibility
            // change of the sender while the window is shown.
            if (this.Visibility == Visibility.Visible)
            {
                ((ViewModel.SoilPropertyViewModel)this.DataContext).ExecuteFillDoixGroupBoxCommand();
            }
        }

        /// <summary>
        /// Any mouse event wired to this handler calls ShowbigMarchetti_Crapps_81 on the view
        /// model.
        /// </summary>
        private void Showbig(object sender, MouseEventArgs e)
        {
            ((ViewModel.SoilPropertyViewModel)this.DataContext).ShowbigMarchetti_Crapps_81();
        }

        private void Updatep0p1p2(object sender, RoutedEventArgs e)
        {

        }
    }

}
