/*
 * Code-behind for a seismic options dialog that passes field edits and radio choices to the
 * SeismicOptionsViewModel held in its DataContext. The constructor gives the view model this
 * window, initialises it from the design section, then sets the response-factor radios, whose
 * Checked handlers enable or disable the related inputs. Some handlers also write the model
 * directly and refresh bindings by hand. The two alpha fields are kept summing to 2, and the
 * velocity-ratio field recomputes the maximum velocity. Mouse and focus handlers empty the view
 * model's relation canvas when the user interacts elsewhere.
 */
using ActiproSoftware.Windows.Controls.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace ParatiePlus.UI.View;

/// <summary>
/// Interaction logic for SeismicOptionsView.xaml
/// </summary>
public partial class SeismicOptionsView : Window
{

    /// <summary>
    /// True only while a stored velocity ratio exists and the ratio field has not yet raised
    /// TextChanged. Txt_VmaxOnAmax_TextChanged uses it to skip that first event, so the loaded
    /// maximum velocity is not recomputed on opening.
    /// </summary>
    private bool FirstTimeOpened;


    public SeismicOptionsView(DesignSection designSection)
    {
        InitializeComponent();
        FirstTimeOpened = true;
        (DataContext as SeismicOptionsViewModel).View = this;
        (DataContext as SeismicOptionsViewModel).Init(designSection);
        // With no stored ratio, or a ratio without a value, the flag is cleared at once so the
        // first real edit of the ratio field is not swallowed.
        if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration == null || (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value == null)
        {
            FirstTimeOpened = false;
        }
        // Runs after Init so the radios reflect the calculation method just loaded.
        SetRadioResponseFactor();
    }

    /// <summary>
    /// Maps the stored method to the radios: MANUAL checks Radio_Manual and any other value checks
    /// Radio_Formula. With no options object the radios are left as they are. Checking a radio
    /// raises its Checked handler, which applies the matching enabled states through
    /// CheckResponseFactorField.
    /// </summary>
    private void SetRadioResponseFactor()
    {
        if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO != null)
        {
            if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.ResponseFactorCalculationMethod == ResponseFactorCalculationMethodsEnum.MANUAL)
            {
                Radio_Manual.IsChecked = true;
                Radio_Formula.IsChecked = false;
            }
            else
            {
                Radio_Manual.IsChecked = false;
                Radio_Formula.IsChecked = true;
            }
        }
    }

    /// <summary>
    /// On each edit the formula is refreshed before the wood percentage.
    /// </summary>
    private void EfgTextBox_TextChanged(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateFormula();
        (DataContext as SeismicOptionsViewModel).UpdateWoodPercentage();
    }

    /// <summary>
    /// The response factor is recomputed before the formula.
    /// </summary>
    private void EfgTextBoxResponse_TextChanged(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateResponseFactor(false);
        (DataContext as SeismicOptionsViewModel).UpdateFormula();
    }

    private void EfgTextBoxWoodPercentage_TextChanged(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateWoodPercentage();
    }

    /// <summary>
    /// Any mouse press in the window empties the relation canvas; a null or already empty canvas is
    /// left alone.
    /// </summary>
    private void View_MouseDown(object sender, MouseButtonEventArgs e)
    {
        Canvas? canvas = (DataContext as SeismicOptionsViewModel).RelationListCanvas;
        if (canvas != null && canvas.Children.Count > 0)
        {
            canvas.Children.RemoveRange(0, canvas.Children.Count);
        }
    }
    /// <summary>
    /// Hit-tests the capture point against this window and empties the relation canvas unless
    /// nothing was hit or the hit element is a Border, TextBlock, Image or ScrollChrome.
    /// </summary>
    private void View_GotMouseCapture(object sender, MouseEventArgs e)
    {
        Point pp = e.GetPosition(null);
        HitTestResult result = VisualTreeHelper.HitTest(this, pp);
        if (result != null && !(result.VisualHit is System.Windows.Controls.Border) && !(result.VisualHit is System.Windows.Controls.TextBlock) && !(result.VisualHit is System.Windows.Controls.Image) && !(result.VisualHit is ScrollChrome))
        {
            Canvas? canvas = (DataContext as SeismicOptionsViewModel).RelationListCanvas;
            if (canvas != null && canvas.Children.Count > 0)
            {
                canvas.Children.RemoveRange(0, canvas.Children.Count);
            }
        }

    }
    private void View_GotFocus(object sender, RoutedEventArgs e)
    {
        // When focus lands on a ListBoxItem the canvas contents are kept; any other focus change
        // clears them.
        if (!(e.OriginalSource is ListBoxItem))
        {
            Canvas? canvas = (DataContext as SeismicOptionsViewModel).RelationListCanvas;
            if (canvas != null && canvas.Children.Count > 0)
            {
                canvas.Children.RemoveRange(0, canvas.Children.Count);
            }
        }
    }

    /// <summary>
    /// Each of the three manual-mode radios passes its own mode to the view model.
    /// </summary>
    private void RadioWood_Click(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).SetManualModeChoice(SeismicManualModeEnum.WOOD);
    }

    private void RadioMononobeOkabe_Click(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).SetManualModeChoice(SeismicManualModeEnum.MONONOBE_OKABE);
    }

    private void RadiosSemirigid_Click(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).SetManualModeChoice(SeismicManualModeEnum.SEMIRIGID);
    }

    /// <summary>
    /// Redraws the correlation graph at the canvas's new size on every resize.
    /// </summary>
    private void Correlationa1a2Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).DrawCorrelationGraph(e.NewSize.Width, e.NewSize.Height);
    }

    /// <summary>
    /// Keeps the two alpha values summing to 2: a valid alpha 1 of 0.8 sets Alpha2 to 1.2. Text
    /// that fails to parse or fails binding validation leaves Alpha2 unchanged.
    /// </summary>
    private void Alfa1_TextChanged(object sender, RoutedEventArgs e)
    {
        double value;
        if (double.TryParse((sender as Component.View.EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) && !(sender as Component.View.EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError)
        {
            (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.Alpha2 = new PhysicalPure(2 - value);
            (DataContext as SeismicOptionsViewModel).DrawCorrelationGraph();
            // Alpha2 was written to the model in code, so its field is refreshed by hand to show
            // the new value.
            Txt_Alpha2.GetBindingExpression(ParatiePlus.UI.Component.View.EfgTextBox.PhysicalBaseProperty).UpdateTarget();
        }
    }

    /// <summary>
    /// Mirror of Alfa1_TextChanged: an alpha 2 of 1.5 sets Alpha1 to 0.5.
    /// </summary>
    private void Alfa2_TextChanged(object sender, RoutedEventArgs e)
    {
        double value;
        if (double.TryParse((sender as Component.View.EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) && !(sender as Component.View.EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError)
        {
            (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.Alpha1 = new PhysicalPure(2 - value);
            (DataContext as SeismicOptionsViewModel).DrawCorrelationGraph();
            Txt_Alpha1.GetBindingExpression(ParatiePlus.UI.Component.View.EfgTextBox.PhysicalBaseProperty).UpdateTarget();
        }
    }

    /// <summary>
    /// Commit is allowed only when neither alpha field has a validation error. Both fields are
    /// checked because this event reports only the sender.
    /// </summary>
    private void Txt_Alpha1_Error(object sender, ValidationErrorEventArgs e)
    {
        Boolean alfa1Error = (sender as Component.View.EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
        Boolean alfa2Error = Txt_Alpha2.contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
        if (alfa1Error || alfa2Error)
        {
            (DataContext as SeismicOptionsViewModel).CanCommit = false;
        }
        else
        {
            (DataContext as SeismicOptionsViewModel).CanCommit = true;
        }
    }

    /// <summary>
    /// Same rule as Txt_Alpha1_Error, raised from the second field.
    /// </summary>
    private void Txt_Alpha2_Error(object sender, ValidationErrorEventArgs e)
    {
        Boolean alfa2Error = (sender as Component.View.EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
        Boolean alfa1Error = Txt_Alpha1.contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
        if (alfa1Error || alfa2Error)
        {
            (DataContext as SeismicOptionsViewModel).CanCommit = false;
        }
        else
        {
            (DataContext as SeismicOptionsViewModel).CanCommit = true;
        }
    }

    private void Radio_Manual_Checked(object sender, RoutedEventArgs e)
    {
        CheckResponseFactorField();
    }

    private void Radio_Formula_Checked(object sender, RoutedEventArgs e)
    {
        CheckResponseFactorField();
    }


    /// <summary>
    /// Writes the radio choice back to the options and swaps the enabled inputs. Manual mode
    /// disables the formula inputs and their buttons and enables the response factor field. Formula
    /// mode enables the formula inputs and disables the response factor field. Txt_Vmax stays
    /// disabled in both modes, and the response factor grid and button stay enabled in both.
    /// </summary>
    private void CheckResponseFactorField()
    {
        if (Radio_Manual.IsChecked.Value)
        {
            (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.ResponseFactorCalculationMethod = ResponseFactorCalculationMethodsEnum.MANUAL;
            Txt_DxPerm.IsEnabled = false;
            Txt_Tc.IsEnabled = false;
            Txt_Vmax.IsEnabled = false;
            Txt_VmaxOnAmax.IsEnabled = false;
            Button_Vmax.IsEnabled = false;
            Button_VmaxOnAmax.IsEnabled = false;
            Grid_ResponseFactor.IsEnabled = true;
            Txt_ResponseFactor.IsEnabled = true;
            Button_ResponseFactor.IsEnabled = true;
        }
        else
        {
            (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.ResponseFactorCalculationMethod = ResponseFactorCalculationMethodsEnum.BY_FORMULA;
            Txt_DxPerm.IsEnabled = true;
            Txt_Tc.IsEnabled = true;
            Txt_Vmax.IsEnabled = false;
            Txt_VmaxOnAmax.IsEnabled = true;
            Button_Vmax.IsEnabled = true;
            Button_VmaxOnAmax.IsEnabled = true;
            Grid_ResponseFactor.IsEnabled = true;
            Txt_ResponseFactor.IsEnabled = false;
            Button_ResponseFactor.IsEnabled = true;
        }
    }

    /// <summary>
    /// Recomputes the maximum velocity as ratio × base acceleration coefficient × 9.80665 (standard
    /// gravity, in the current unit system). For example, in SI a ratio of 0.5 and a coefficient
    /// of 0.2 give 0.5 × 0.2 × 9.80665 ≈ 0.981.
    /// </summary>
    private void Txt_VmaxOnAmax_TextChanged(object sender, RoutedEventArgs e)
    {
        // With a stored ratio, the first event after opening is consumed here and the flag is
        // cleared, so later edits recompute normally.
        if (FirstTimeOpened)
        {
            FirstTimeOpened = false;
            return;
        }
        double value;
        // The parsed text only gates the update; the computation reads the ratio from the model.
        if (double.TryParse((sender as Component.View.EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value))
        {
            // The current maximum velocity, the coefficient and the ratio must all be non-null
            // with values; otherwise the edit changes nothing.
            if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity != null)
            {
                if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity.Value != null)
                {
                    if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient != null)
                    {
                        if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient.Value != null)
                        {
                            if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration != null)
                            {
                                if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value != null)
                                {
                                    (DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity = new PhysicalVelocity((double)(DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value * (double)(DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient.Value * UomSystem.Convert(new PhysicalAcceleration(UomSystem.G), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                                    // MaximumVelocity was set in code, so the velocity field is
                                    // refreshed manually. The ratio border is then reset to the
                                    // plain style taken from Txt_Tc, which removes any blue mark
                                    // set by Txt_Vmax_TextChanged.
                                    Txt_Vmax.GetBindingExpression(ParatiePlus.UI.Component.View.EfgTextBox.PhysicalBaseProperty).UpdateTarget();
                                    (sender as Component.View.EfgTextBox).contentTxtBox.BorderBrush = Txt_Tc.contentTxtBox.BorderBrush;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This does not recompute anything. It marks the ratio field in blue when the shown maximum
    /// velocity differs from ratio × coefficient × 9.80665 (in the current unit system), meaning
    /// the velocity was set some other way.
    /// </summary>
    private void Txt_Vmax_TextChanged(object sender, RoutedEventArgs e)
    {
        double value;
        // If the text does not parse or any input is null, the border is left as it was.
        if (double.TryParse((sender as Component.View.EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value))
        {
            if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity != null)
            {
                if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity.Value != null)
                {
                    if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient != null)
                    {
                        if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient.Value != null)
                        {
                            if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration != null)
                            {
                                if ((DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value != null)
                                {
                                    // The doubles are compared exactly, so any nonzero difference
                                    // counts as a mismatch.
                                    if ((double)(DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value * (double)(DataContext as SeismicOptionsViewModel).SeismicOptionsTO.BaseAccelerationCoefficient.Value * UomSystem.Convert(new PhysicalAcceleration(UomSystem.G), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value
                                        != (double)(DataContext as SeismicOptionsViewModel).SeismicOptionsTO.MaximumVelocity.Value)
                                    {
                                        Txt_VmaxOnAmax.contentTxtBox.BorderBrush = new SolidColorBrush(Colors.Blue);
                                    }
                                    else
                                    {
                                        // Txt_Tc's border is the default look to restore.
                                        Txt_VmaxOnAmax.contentTxtBox.BorderBrush = Txt_Tc.contentTxtBox.BorderBrush;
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
    /// Recomputes the response factor on each edit of this field.
    /// </summary>
    private void EfgTextBox_TextChanged_1(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateResponseFactor(false);
    }

    /// <summary>
    /// Recomputes the response factor again when the response field loses focus.
    /// </summary>
    private void Response_Txt_LostFocus(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateResponseFactor(false);
    }

    /// <summary>
    /// Recomputes the response factor, then the formula, when this radio is checked.
    /// </summary>
    private void RadioButton_Checked(object sender, RoutedEventArgs e)
    {
        (DataContext as SeismicOptionsViewModel).UpdateResponseFactor(false);
        (DataContext as SeismicOptionsViewModel).UpdateFormula();
    }
}
